/*
 * Builds a gradient spatial operation from a dialog. The command applies to point-value layers and
 * to coverages other than network coverages, and it is enabled only when the selection holds
 * polygons alone. CreateSpatialOperation shows a form for the angle, start value, stop value and
 * pointwise operation type, and each field has its own Validating handler. It then parses the
 * entered text and passes the numbers to CreateGradientOperation, which sets the four properties
 * and supplies the selected polygons as the mask input in the source coordinate system. Cancelling
 * the dialog yields null instead of an operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils.Binding;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using ObraZo.Hydro2D.Features;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Extensions.Layers;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    /// <summary>
    /// Command to execute the spatial operation that applies a gradient.
    /// </summary>
    public class GradientOperationCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            // A type qualifies only if the base check passes and it is either a point-value type
            // or a coverage. Network coverages are excluded even though they are coverages, so an
            // INetworkCoverage layer fails while a plain ICoverage layer passes.
            return (base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) || (typeof (ICoverage).IsAssignableFrom(type) && 
                !typeof (INetworkCoverage).IsAssignableFrom(type))));
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons, IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // The polygons serve as the mask, so at least one must be selected and no lines or
            // points may be mixed in. For example, two polygons and one point give false.
            return polygons.Any() && !polyLines.Any() && !points.Any();
        }

        protected override string GetOperationPrefix()
        {
            return Resources.GradientOperationCommand_GetOperationPrefix_Gradient;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var inputForm = new SpatialOperationInputForm{Text = Resources.GradientOperationProperties_DisplayName};

            var angleControl = new SpatialOperationPropertyTextBox { LabelText = Resources.GradientOperation_Angle_DisplayName };
            angleControl.Validating += AngleControl_OnValidating;
            inputForm.AddPropertyPanel(angleControl);

            var startValueControl = new SpatialOperationPropertyTextBox { LabelText = Resources.GradientOperation_StartValue_DisplayName };
            startValueControl.Validating += StartValueControl_OnValidating;
            inputForm.AddPropertyPanel(startValueControl);

            var endValueControl = new SpatialOperationPropertyTextBox { LabelText = Resources.GradientOperation_StopValue_DisplayName };
            endValueControl.Validating += StopValueControl_OnValidating;
            inputForm.AddPropertyPanel(endValueControl);

            var operationTypeControl = new SpatialOperationPropertyCombobox { LabelText = Resources.ValueOperation_Operation_DisplayName };
            // Items are bound by key and value from the enum list. No item is preselected here, so
            // the Validating handler attached below is what stops an empty choice.
            operationTypeControl.SetDataSource(EnumBindingHelper.ToList<PointwiseOperationType>(), "Key", "Value");
            operationTypeControl.Validating += OperationTypeControl_OnValidating;
            inputForm.AddPropertyPanel(operationTypeControl);

            // Cancel returns null and no operation is created; any other result goes on to read
            // the fields.
            if (inputForm.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }

            double angle;
            // The boolean results of the parse helpers are ignored here; turning away unparsable
            // text is left to the Validating handlers attached above.
            TryParseAngle(angleControl.ValueString, out angle);

            double startValue;
            TryParseStartValue(startValueControl.ValueString, out startValue);

            double endValue;
            TryParseStopValue(endValueControl.ValueString, out endValue);

            // SelectedItem is cast straight to the enum, which relies on the combobox holding a
            // value, as its Validating handler requires.
            var selectedItem = (PointwiseOperationType)operationTypeControl.SelectedItem;
            return CreateGradientOperation(angle, startValue, endValue, selectedItem);
        }

        private ISpatialOperation CreateGradientOperation(double angle, double startValue, double stopValue, PointwiseOperationType operationType)
        {
            var gradientOperation = new GradientOperation()
            {
                Angle = angle,
                StartValue = startValue,
                StopValue = stopValue,
                OperationType = operationType
            };

            // The selected polygons are wrapped in a new evented list as a Feature2D collection
            // under the key mask. The source coordinate system is set so the mask is in the same
            // coordinates as the layer the polygons were picked from.
            gradientOperation.SetInputData("mask",
                    new FeatureCollection(new EventedList<IFeature>(Polygons), typeof(Feature2D))
                        {
                            CoordinateSystem = SourceCoordinateSystem
                        });
            return gradientOperation;
        }

        private void AngleControl_OnValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var theControl = (SpatialOperationPropertyTextBox) sender;
            string valuestring = theControl.ValueString;
            double result;

            // On a failed parse the event is cancelled and an error message is set. On success the
            // message is cleared, so correcting earlier bad text removes the stale error.
            if (!TryParseAngle(valuestring, out result))
            {
                cancelEventArgs.Cancel = true;
                theControl.ErrorMessage = (Resources.GradientOperationCommand_AngleControl_OnValidating_The_specified_value_could_not_be_interpreted_);
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }

        private void StartValueControl_OnValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var theControl = (SpatialOperationPropertyTextBox)sender;
            string valuestring = theControl.ValueString;
            double result;

            // Same pattern as the angle handler, applied to the start value text.
            if (!TryParseStartValue(valuestring, out result))
            {
                cancelEventArgs.Cancel = true;
                theControl.ErrorMessage = (Resources.GradientOperationCommand_AngleControl_OnValidating_The_specified_value_could_not_be_interpreted_);
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }

        private void StopValueControl_OnValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var theControl = (SpatialOperationPropertyTextBox)sender;
            string valuestring = theControl.ValueString;
            double result;

            // Same pattern again, for the stop value text.
            if (!TryParseStopValue(valuestring, out result))
            {
                cancelEventArgs.Cancel = true;
                theControl.ErrorMessage = (Resources.GradientOperationCommand_AngleControl_OnValidating_The_specified_value_could_not_be_interpreted_);
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }


        private void OperationTypeControl_OnValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var theControl = (SpatialOperationPropertyCombobox)sender;
            // A null selection means no operation type was picked, and the enum cast in
            // CreateSpatialOperation would then throw.
            if (theControl.SelectedItem == null)
            {
                cancelEventArgs.Cancel = true;
                theControl.ErrorMessage = Resources.GradientOperationCommand_OperationTypeControl_OnValidating_Select_an_operation_type;
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }

        /// <summary>
        /// The three parse helpers all forward to the same double parser, so angle, start and stop
        /// accept the same text. Each field's handler and its read in CreateSpatialOperation share
        /// one helper, so editing a helper changes both the check and the read together.
        /// </summary>
        private static bool TryParseAngle(string valueToParse, out double result)
        {
            return TryParseDouble(valueToParse, out result);
        }

        private static bool TryParseStartValue(string valueToParse, out double result)
        {
            return TryParseDouble(valueToParse, out result);
        }

        private static bool TryParseStopValue(string valueToParse, out double result)
        {
            return TryParseDouble(valueToParse, out result);
        }
    }
}
