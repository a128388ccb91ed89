/*
 * Offered only for supported layer types and a polygon-only selection, this command smooths point
 * values or coverages inside those polygons. Its dialog asks for a method, an iteration count
 * (starting at 1) and an inverse-distance exponent (starting at 2.0), each checked by its own
 * Validating handler against the rules of SmoothingOperation. After OK, the texts are parsed into
 * a SmoothingOperation whose "mask" input is the selected polygons; cancelling gives null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Binding;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using ObraZo.Hydro2D.Features;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    /// <summary>
    /// Smooths the values in the drawn polygons (inverse distance weighting of the neighbours).
    /// </summary>
    public class SmoothingCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            // Precedence works as in SetValueCommand: IPointValue alone is enough, and otherwise a
            // coverage must be neither a network coverage nor a feature coverage. A feature
            // coverage therefore fails here, although SetValueCommand accepts it.
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                         !typeof (IFeatureCoverage).IsAssignableFrom(type));
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons, IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // Needs at least one polygon and no lines or points.
            return polygons.Any() && !polyLines.Any() && !points.Any();
        }

        protected override string GetOperationPrefix()
        {
            return Resources.SmoothingCommand_GetOperationPrefix_Smoothing;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var inputForm = new SpatialOperationInputForm { Text = Resources.SmoothingOperationProperties_DisplayName };

            var methodControl = new SpatialOperationPropertyCombobox { LabelText = Resources.SmoothingOperation_Method_Displayname };
            // Unlike the other two fields, this one is given no starting value here.
            methodControl.SetDataSource(EnumBindingHelper.ToList<SmoothingOperation.OverwriteType>(), "Key", "Value");
            methodControl.Validating += MethodControlValidating;
            inputForm.AddPropertyPanel(methodControl);

            var iterationsControl = new SpatialOperationPropertyTextBox { LabelText = Resources.SmoothingOperation_Iterations_Displayname, Value = 1 };
            iterationsControl.Validating += IterationsControlValidating;
            inputForm.AddPropertyPanel(iterationsControl);

            var exponentControl = new SpatialOperationPropertyTextBox { LabelText = Resources.SmoothingOperation_Exponent_Displayname, Value = 2.0 };
            exponentControl.Validating += ExponentControlValidating;
            inputForm.AddPropertyPanel(exponentControl);

            if (inputForm.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }

            double exponent;
            TryParseDouble(exponentControl.ValueString, out exponent);
            // int.Parse reads the same text that IterationsControlValidating accepted with
            // int.TryParse, and the exponent is read the same way ExponentControlValidating read
            // it.
            var operation = new SmoothingOperation
                                {
                                    OperationType = (SmoothingOperation.OverwriteType) methodControl.SelectedItem,
                                    IterationCount = int.Parse(iterationsControl.ValueString),
                                    InverseDistanceWeightExponent = exponent
                                };
            // As in SetValueCommand, the selected polygons become the "mask" input, typed as
            // Feature2D and in the source coordinate system.
            operation.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(Polygons), typeof (Feature2D))
                                               {
                                                   CoordinateSystem = SourceCoordinateSystem
                                               });
            return operation;
        }

        private static void MethodControlValidating(object sender, CancelEventArgs e)
        {
            var control = (SpatialOperationPropertyCombobox) sender;
            // A missing selection is the only failure.
            e.Cancel = control.SelectedItem == null;
            control.ErrorMessage = e.Cancel ? Resources.SmoothingCommand_MethodControl_OnValidating_Select_a_method : "";
        }

        private static void IterationsControlValidating(object sender, CancelEventArgs e)
        {
            var control = (SpatialOperationPropertyTextBox) sender;
            int iterations;
            // Both the parse and SmoothingOperation.ValidateIterationCount must pass. For example,
            // "2.5" fails at the parse, and because || stops at the first true,
            // ValidateIterationCount is never called for it.
            e.Cancel = !int.TryParse(control.ValueString, out iterations) || !SmoothingOperation.ValidateIterationCount(iterations);
            control.ErrorMessage = e.Cancel ? Resources.SmoothingCommand_IterationsControl_OnValidating_Enter_an_integer_positive_number : "";
        }

        private static void ExponentControlValidating(object sender, CancelEventArgs e)
        {
            var control = (SpatialOperationPropertyTextBox) sender;
            double exponent;
            // The exponent goes through the same two-stage check, with
            // SmoothingOperation.ValidateExponent deciding which parsed values are allowed.
            e.Cancel = !TryParseDouble(control.ValueString, out exponent) || !SmoothingOperation.ValidateExponent(exponent);
            control.ErrorMessage = e.Cancel ? Resources.SmoothingCommand_ExponentControl_OnValidating_Could_not_interpret_input_number__Insert_a_number___0_and___10 : "";
        }
    }
}
