/*
 * Builds a contour operation from the selected contour features and two values the user enters: a
 * default value and a desired sample spacing. The command is offered only on point-value or
 * grid-like coverage layers, and only when lines or polygons, with no points, are selected.
 * CreateSpatialOperation shows a dialog whose text boxes are checked by the two Validating
 * handlers, then parses both values again. It passes all contours as a "mask" collection in the
 * source coordinate system. Spacing is accepted only when it parses and
 * ContourOperation.ValidateSampleDistance accepts it for those contours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using ObraZo.Hydro2D.Features;
using SharpMap;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class ContourCommand : SpatialOperationCommandBase
    {
        protected override string GetOperationPrefix()
        {
            return Resources.ContourCommand_GetOperationPrefix_Contour;
        }

        protected override bool FeatureTypeIsSupported(Type type)
        {
            // Point values or coverages that are neither network nor feature coverages; the two
            // exclusions bind only to the coverage branch.
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                         !typeof (IFeatureCoverage).IsAssignableFrom(type));
        }

        protected override bool IsEnabledForLayer(ILayer layer)
        {
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons,
                                                        IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // Needs at least one polygon or line and no points. For example, two polylines plus
            // one selected point leave the command disabled.
            return (polygons.Any() || polyLines.Any()) && !points.Any();
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var inputForm = new SpatialOperationInputForm {Text = Resources.ContourOperationProperties_DisplayName};
            var valueControl = new SpatialOperationPropertyTextBox {LabelText = Resources.ContourOperation_Value_DisplayName };
            valueControl.Validating += ValueControl_OnValidating;
            inputForm.AddPropertyPanel(valueControl);

            var spacingControl = new SpatialOperationPropertyTextBox {LabelText = Resources.ContourOperation_DesiredSampleSpacing_DisplayName};
            spacingControl.Validating += SpacingControl_OnValidating;
            inputForm.AddPropertyPanel(spacingControl);

            // Only Cancel aborts; any other dialog result goes on to parse the entered values.
            if (inputForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return null;
            }

            // Materialized once, so the spacing check and the operation's mask use the same list
            // of contours.
            var geometries = Contours.ToList();

            double defaultValue;
            // The value parse result is not checked again here; the Validating handler is what
            // rejects bad input while the form is open.
            TryParseDefaultValue(valueControl.ValueString, out defaultValue);

            double spacingValue;
            // Spacing is checked against all contours, as the validator does.
            if (!TryParseSampleSpacing(spacingControl.ValueString, geometries, out spacingValue))
            {
                // A spacing that fails parsing or ValidateSampleDistance returns null here, and no
                // operation is created.
                return null;
            }

            // The target layer and the IPointValue type decide the flag passed to the
            // ContourOperation constructor.
            var hasMainInput = DetermineOutputType(targetLayer, typeof (IPointValue));

            return CreateContourOperation(hasMainInput, geometries, defaultValue, spacingValue);
        }

        private ISpatialOperation CreateContourOperation(bool hasMainInput, IEnumerable<IFeature> features, double defaultValue, double spacingValue)
        {
            var operation = new ContourOperation(hasMainInput)
            {
                DefaultValue = defaultValue,
                DesiredSampleSpacing = spacingValue
            };
            // The features are copied into a new evented list typed as Feature2D and tagged with
            // the source coordinate system. The operation therefore gets its own collection rather
            // than the caller's sequence.
            operation.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(features), typeof (Feature2D))
            {
                CoordinateSystem = SourceCoordinateSystem
            }, false);
            return operation;
        }

        private void SpacingControl_OnValidating(object sender, CancelEventArgs e)
        {
            // All contours, lines and polygons together, set the spacing limit.
            var sampleFeatures =
                Contours.ToList();

            var propertyTextBox = (SpatialOperationPropertyTextBox) sender;
            var valueString = propertyTextBox.ValueString;

            double spacingValue;
            if (!TryParseSampleSpacing(valueString, sampleFeatures, out spacingValue))
            {
                e.Cancel = true;
                // The 20000 shown to the user is a literal in this call and is not taken from
                // ContourOperation.
                propertyTextBox.ErrorMessage = string.Format(Resources.ContourCommand_SpacingControl_OnValidating_Insert_a_valid_number_that_will_only_generate_a_maximum_of__0__points_, 20000) ;
            }
            else
            {
                propertyTextBox.ErrorMessage = "";
            }
        }

        private void ValueControl_OnValidating(object sender, CancelEventArgs cancelEventArgs)
        {
            var propertyTextBox = (SpatialOperationPropertyTextBox) sender;
            var valueString = propertyTextBox.ValueString;
            double defaultValue;
            if (!TryParseDefaultValue(valueString, out defaultValue))
            {
                // Cancelling the event holds the dialog on the bad entry until the text parses.
                cancelEventArgs.Cancel = true;
                propertyTextBox.ErrorMessage = Resources.ContourCommand_ValueControl_OnValidating_The_specified_value_could_not_be_interpreted_;
            }
            else
            {
                propertyTextBox.ErrorMessage = "";
            }
        }

        private static bool TryParseDefaultValue(string valueToParse, out double result)
        {
            // Plain number parsing, shared by the dialog check and the final parse so both apply
            // the same rule.
            return TryParseDouble(valueToParse, out result);
        }

        private static bool TryParseSampleSpacing(string valueString, IEnumerable<IFeature> geometries, out double result)
        {
            // Both steps must pass. For example, a spacing of 5 parses but is still rejected if
            // ValidateSampleDistance refuses it for these geometries.
            if (TryParseDouble(valueString, out result) &&
                ContourOperation.ValidateSampleDistance(result, geometries))
            {
                return true;
            }

            return false;
        }
    }
}
