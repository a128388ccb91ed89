/*
 * Lets the user click sample points onto the map and turns them into an add-samples spatial
 * operation. OnExecute creates an empty point collection in the source coordinate system and shows
 * it through a temporary aqua layer handed to the SamplePointTool. It then activates that tool and
 * listens for tool changes. When another tool takes over, MapControlOnToolActivated stops
 * listening, asks for one value, writes it into every point and calls base.OnExecute.
 * CreateSpatialOperation passes the collected points as the "samples" input, so the shared
 * pointCloudFeatureProvider field must still be set at that moment; the handler clears it
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Coverages;
using SharpMap;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.SpatialOperations;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class AddSamplesCommand : SpatialOperationCommandBase
    {
        /// <summary>
        /// Holds the clicked points between OnExecute and the tool-change handler; it is null
        /// before the first capture and after each capture ends.
        /// </summary>
        private IFeatureProvider pointCloudFeatureProvider;
        /// <summary>
        /// Set while the sample tool is capturing, so a second execute does not start a new
        /// collection and replace the one being filled.
        /// </summary>
        private bool isWaitingForInput;

        protected override IMapTool MapTool
        {
            get
            {
                return MapView != null ? MapView.MapControl.GetToolByType<SamplePointTool>() : null;
            }
        }

        protected override bool FeatureTypeIsSupported(Type type)
        {
            // Accepts point values and grid-like coverages. Because && binds tighter than ||, the
            // network and feature coverage exclusions apply only to the ICoverage branch.
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                         !typeof (IFeatureCoverage).IsAssignableFrom(type));
        }

        protected override bool IsEnabledForLayer(ILayer layer)
        {
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        public override bool Enabled
        {
            get
            {
                // Also needs the SamplePointTool to exist on the map control, since OnExecute has
                // nothing to activate otherwise.
                return base.Enabled && MapTool != null;
            }
        }

        protected override string GetOperationPrefix()
        {
            return Resources.AddSamplesCommand_GetOperationPrefix_Add_points;
        }

        public override bool Checked
        {
            get
            {
                // Reports checked while the sample tool is active, so the button stays pressed
                // during point capture.
                return base.Checked || (MapTool != null && MapTool.IsActive);
            }
        }

        protected override void OnExecute(params object[] arguments)
        {
            // Repeated executes during a capture are ignored; the flag is cleared only in
            // MapControlOnToolActivated.
            if (isWaitingForInput)
            {
                return;
            }

            isWaitingForInput = true;

            pointCloudFeatureProvider = new FeatureCollection(new EventedList<PointValue>(), typeof(PointValue)) { CoordinateSystem = SourceCoordinateSystem };
            VectorLayer pointLayer;

            var sampleLayer = new VectorLayer
                                  {
                                      DataSource = pointCloudFeatureProvider,
                                      Style = new VectorStyle {Fill = new SolidBrush(Color.Aqua)}
                                  };

            pointLayer = sampleLayer;

            // A transformation is added only when both systems are known and differ, so points
            // stored in the source system are drawn in map coordinates.
            if(SourceCoordinateSystem !=null && MapView.Map.CoordinateSystem !=null && MapView.Map.CoordinateSystem!= SourceCoordinateSystem)
            {
                pointLayer.CoordinateTransformation = Map.CoordinateSystemFactory.CreateTransformation(SourceCoordinateSystem, MapView.Map.CoordinateSystem);
            }

            if (MapTool != null)
            {
                pointLayer.Visible = true;
                pointLayer.AutoUpdateThemeOnDataSourceChanged = true;
                ((SamplePointTool) MapTool).TargetLayer = pointLayer;
                MapView.MapControl.ActivateTool(MapTool);
                // The handler waits for a tool switch that leaves the sample tool inactive, which
                // ends the capture.
                MapView.MapControl.ToolActivated += MapControlOnToolActivated;
            }
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var operation = new AddSamplesOperation(DetermineOutputType(targetLayer, typeof (IPointValue)));

            // Reads the shared field, so this only yields points while a capture's collection is
            // still set.
            operation.SetInputData("samples", pointCloudFeatureProvider, false);
            return operation;
        }

        private void MapControlOnToolActivated(object sender, ObraZo.Utils.EventArgs<IMapTool> eventArgs)
        {
            // Runs on every tool activation but acts only once the sample tool has become
            // inactive, which is how the end of point capture is detected.
            if (MapTool != null && !MapTool.IsActive)
            {
                isWaitingForInput = false;

                var sampleTool = (SamplePointTool)MapTool;
                MapView.MapControl.ToolActivated -= MapControlOnToolActivated;

                // With no points clicked, the capture ends without a dialog or an operation.
                if (pointCloudFeatureProvider.Features.Count == 0)
                {
                    pointCloudFeatureProvider = null;
                    return;
                }

                // Ask user for the value of the added points

                var inputForm = new SpatialOperationInputForm {Text = Resources.AddSamplesOperationProperties_DisplayName};
                var valueControl = new SpatialOperationPropertyTextBox { LabelText = Resources.AddSamplesCommand_MapControlOnToolActivated_Value };
                valueControl.Validating += ValueControlValidating;
                inputForm.AddPropertyPanel(valueControl);

                double defaultValue;
                // Cancelling the dialog creates no operation but still hides and detaches the
                // temporary layer below.
                if (inputForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // If the text does not parse, the points keep their current values and the
                    // operation is still created.
                    if (TryParseDouble(valueControl.ValueString, out defaultValue))
                    {
                        foreach (var point in pointCloudFeatureProvider.Features.OfType<IPointValue>())
                        {
                            point.Value = defaultValue;
                        }
                    }
                    // Runs while pointCloudFeatureProvider still holds the points, which
                    // CreateSpatialOperation reads; the field is cleared only after this call.
                    base.OnExecute();
                }
                
                // The temporary layer is hidden and unhooked from the tool, so the next capture
                // starts from a fresh layer.
                sampleTool.TargetLayer.Visible = false;
                sampleTool.TargetLayer = null;
                pointCloudFeatureProvider = null;
            }
        }

        private static void ValueControlValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var propertyTextBox = (SpatialOperationPropertyTextBox)sender;
            var valueString = propertyTextBox.ValueString;
            double defaultValue;
            if (!TryParseDouble(valueString, out defaultValue))
            {
                // Cancelling the event keeps the dialog from accepting unparseable text and shows
                // the error beside the box.
                cancelEventArgs.Cancel = true;
                propertyTextBox.ErrorMessage = Resources.AddSamplesCommand_ValueControlValidating_The_specified_value_could_not_be_interpreted_;
            }
            else
            {
                // Clearing the message on success removes an error left by an earlier bad entry.
                propertyTextBox.ErrorMessage = "";
            }
        }
    }
}
