/*
 * Offered only for supported layer types and when the selection holds polygons alone, this command
 * combines a user-given value into point values or coverages inside those polygons. On use it asks
 * for a value and an operation type in a dialog and builds a SetValueOperation. The operation's
 * "mask" input is the selected polygons in the source coordinate system. Cancelling the dialog
 * gives null instead of an operation.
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
    /// Sets (or adds, multiplies, ...) a value in the drawn polygons.
    /// </summary>
    public class SetValueCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            // Because && binds tighter than ||, a type passes either with IPointValue, or as a
            // coverage that is not a network coverage. For example, a network coverage is refused
            // unless it also implements IPointValue.
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type));
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons, IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // Needs at least one polygon and no lines or points.
            return polygons.Any() && !polyLines.Any() && !points.Any();
        }

        protected override string GetOperationPrefix()
        {
            return Resources.SetValueCommand_GetOperationPrefix_Set_value;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var inputForm = new SpatialOperationInputForm { Text = Resources.SetValueOperationProperties_DisplayName };

            var valueControl = new SpatialOperationPropertyTextBox { LabelText = Resources.SetValueCommand_CreateSpatialOperation_Value };
            valueControl.Validating += ValueControlValidating;
            inputForm.AddPropertyPanel(valueControl);

            var operationTypeControl = new SpatialOperationPropertyCombobox { LabelText = Resources.ValueOperation_Operation_DisplayName };
            operationTypeControl.SetDataSource(EnumBindingHelper.ToList<PointwiseOperationType>(), "Key", "Value");
            // Overwrite is preselected, so the operation field starts filled.
            operationTypeControl.SelectedItem = PointwiseOperationType.Overwrite;
            operationTypeControl.Validating += OperationTypeControlValidating;
            inputForm.AddPropertyPanel(operationTypeControl);

            if (inputForm.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }

            double value;
            // The text is read with the same TryParseDouble that ValueControlValidating used to
            // accept it.
            TryParseDouble(valueControl.ValueString, out value);
            var operation = new SetValueOperation
                                {
                                    OperationType = (PointwiseOperationType) operationTypeControl.SelectedItem,
                                    Value = value
                                };
            // The selected polygons become the operation's "mask" feature collection, typed as
            // Feature2D and carrying the source coordinate system.
            operation.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(Polygons), typeof (Feature2D))
                                               {
                                                   CoordinateSystem = SourceCoordinateSystem
                                               });
            return operation;
        }

        private static void ValueControlValidating(object sender, CancelEventArgs e)
        {
            var control = (SpatialOperationPropertyTextBox) sender;
            double value;
            var valid = TryParseDouble(control.ValueString, out value);
            // Cancel marks the field invalid, and the message is set or cleared to match.
            e.Cancel = !valid;
            control.ErrorMessage = valid ? "" : Resources.SetValueCommand_ValueControlValidating_The_specified_value_could_not_be_interpreted_;
        }

        private static void OperationTypeControlValidating(object sender, CancelEventArgs e)
        {
            var control = (SpatialOperationPropertyCombobox) sender;
            // An empty selection is the only invalid case.
            e.Cancel = control.SelectedItem == null;
            control.ErrorMessage = e.Cancel ? Resources.SetValueCommand_OperationTypeControlValidating_Select_an_operation_type : "";
        }
    }
}
