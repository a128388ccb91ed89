/*
 * Adds an interpolation step that turns a selected set of point samples into values on the source
 * coverage layer. The command is enabled only when the selected spatial operation is enabled, not
 * dirty, and outputs point values. Both the target layer and the operation set come from the
 * source layer itself. CreateSpatialOperation collects the pointwise operation type and the
 * interpolation method, plus the cell averaging method, minimum sample count and relative search
 * cell size shown for averaging. It then builds an InterpolateOperation whose mask is the selected
 * polygons and whose input samples come from the selected operation's output. If no such
 * point-value output is selected, it logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Units;
using ObraZo.Utils.Binding;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using log4net;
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
    /// Command to execute the spatial operation that performs a grid interpolation.
    /// </summary>
    public class InterpolateCommand : SpatialOperationCommandBase
    {
        /// <summary>
        /// Used only to report that no sample set was selected when the operation is built.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(InterpolateCommand));

        protected override bool FeatureTypeIsSupported(Type type)
        {
            // Only coverages other than network coverages qualify; point-value layers are not
            // accepted by this check.
            return (base.FeatureTypeIsSupported(type) && (typeof (ICoverage).IsAssignableFrom(type) && 
                ! typeof(INetworkCoverage).IsAssignableFrom(type)));
        }

        public override bool Enabled
        {
            get
            {
                ISpatialOperation selectedOperation = GetSelectedOperation();
                // Every term must hold: the source layer is supported, the selection is valid, and
                // a selected operation exists that is enabled, not dirty and outputs point values.
                // The null check comes before the member accesses, so short-circuiting keeps a
                // missing operation from throwing.
                return IsEnabledForLayer(SourceLayer) && ValidSelectedFeatures && (selectedOperation != null) && 
                        selectedOperation.Enabled && !selectedOperation.Dirty && 
                          typeof (IPointValue).IsAssignableFrom(selectedOperation.Output.FeatureType);
            }
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons, IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // The selected features are not inspected here. Validity depends only on the selected
            // operation being enabled and producing point values, so an empty polygon selection
            // still passes this check.
            ISpatialOperation selectedOperation = GetSelectedOperation();
            return (selectedOperation != null && selectedOperation.Enabled && typeof(IPointValue).IsAssignableFrom(selectedOperation.Output.FeatureType));
        }

        protected override string GetOperationPrefix()
        {
            return Resources.InterpolateCommand_GetOperationPrefix_Interpolate;
        }

        protected override ILayer GetTargetLayer()
        {
            // The result goes back onto the layer being edited rather than onto a separate layer.
            return SourceLayer;
        }
        
        protected override ISpatialOperationSet GetSelectedOperationSet()
        {
            return GetOrCreateSpatialOperationSet(SourceLayer);
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var inputForm = new SpatialOperationInputForm{Text = Resources.InterpolateOperationProperties_DisplayName};

            var operationControl = new SpatialOperationPropertyCombobox {LabelText = Resources.ValueOperation_Operation_DisplayName};
            operationControl.SetDataSource(EnumBindingHelper.ToList<PointwiseOperationType>(), "Key", "Value");
            // Override, Triangulation and MinimumAbsoluteValue are preselected, so the dialog can
            // be accepted without touching the comboboxes.
            operationControl.SelectedItem = PointwiseOperationType.Override;
            operationControl.Validating += EnumTypeControlValidating;
            inputForm.AddPropertyPanel(operationControl);

            var interpolationTypeControl = new SpatialOperationPropertyCombobox { LabelText = Resources.InterpolateOperation_InterpolationMethod_DisplayName };
            interpolationTypeControl.SetDataSource(EnumBindingHelper.ToList<SpatialInterpolationMethod>(), "Key", "Value");
            interpolationTypeControl.SelectedItem = SpatialInterpolationMethod.Triangulation;
            interpolationTypeControl.Validating += EnumTypeControlValidating;
            inputForm.AddPropertyPanel(interpolationTypeControl);

            var gridCellAverageControl = new SpatialOperationPropertyCombobox { LabelText = Resources.CellAveragingAlgorithm_DisplayName };
            gridCellAverageControl.SetDataSource(EnumBindingHelper.ToList<GridCellAveragingMethod>(), "Key", "Value");
            gridCellAverageControl.SelectedItem = GridCellAveragingMethod.MinimumAbsoluteValue;
            gridCellAverageControl.Validating += EnumTypeControlValidating;
            // The lambda reads the interpolation combobox each time it runs. This control and the
            // two text boxes below are therefore visible only while Averaging is the chosen
            // method.
            gridCellAverageControl.RefreshVisibleFunc = () => (SpatialInterpolationMethod) interpolationTypeControl.SelectedItem == SpatialInterpolationMethod.Averaging;
            inputForm.AddPropertyPanel(gridCellAverageControl);

            // A starting value of 1 lies inside the accepted range of 1 to 10.
            var minSamplesControl = new SpatialOperationPropertyTextBox { LabelText = Resources.InterpolateCommand_CreateSpatialOperation_Minimum_sample_points, Value = 1 };
            minSamplesControl.Validating += MinPointsTextValidating;
            minSamplesControl.RefreshVisibleFunc = () => (SpatialInterpolationMethod)interpolationTypeControl.SelectedItem == SpatialInterpolationMethod.Averaging;
            inputForm.AddPropertyPanel(minSamplesControl);
            
            // Starts at 1, which passes the positive-size check.
            var searchCellControl = new SpatialOperationPropertyTextBox{ LabelText = Resources.InterpolateCommand_CreateSpatialOperation_Rel__search_cell_size , Value = 1};
            searchCellControl.Validating += SearchCellTextValidating;
            searchCellControl.RefreshVisibleFunc = () => (SpatialInterpolationMethod)interpolationTypeControl.SelectedItem == SpatialInterpolationMethod.Averaging;
            inputForm.AddPropertyPanel(searchCellControl);
            
            if (inputForm.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }
            
            var selectedItem = (PointwiseOperationType)operationControl.SelectedItem;
            var selectedInterpolationMethod = (SpatialInterpolationMethod)interpolationTypeControl.SelectedItem;

            // Int32.Parse and Double.Parse throw on unparsable text, so this step relies on the
            // Validating handlers having accepted the fields. The values are read and set even
            // when Averaging is not chosen and the boxes are hidden.
            var minSamples = Int32.Parse(minSamplesControl.ValueString);
            var searchCellSize = Double.Parse(searchCellControl.ValueString);

            var op = new InterpolateOperation {
                          OperationType = selectedItem,
                          InterpolationMethod = selectedInterpolationMethod,
                          GridCellAveragingMethod = (GridCellAveragingMethod) gridCellAverageControl.SelectedItem,
                          MinNumSamples = minSamples,
                          RelativeSearchCellSize = searchCellSize
                      };

            // The selected polygons are wrapped as a Feature2D collection in the source coordinate
            // system and supplied as the mask input.
            var polygonFeatureProvider = new FeatureCollection(new EventedList<IFeature>(Polygons), typeof (Feature2D))
            {
                    CoordinateSystem = SourceCoordinateSystem
            };
            op.SetInputData("mask", polygonFeatureProvider);
            
            ISpatialOperation selectedOperation = GetSelectedOperation();
            // The selected operation is fetched again after the dialog and must still output point
            // values. Its output then becomes the input samples.
            if (selectedOperation != null && typeof (IPointValue).IsAssignableFrom(selectedOperation.Output.FeatureType))
            {
                op.LinkInput("input samples", selectedOperation.Output);
                return op;
            }
            
            // Without a point-value output, the built operation is dropped and null is returned,
            // the same result as cancelling.
            logger.Error(Resources.InterpolateCommand_CreateSpatialOperation_Could_not_interpolate__because_no_sample_set_was_selected_);
            return null;
        }

        private static void EnumTypeControlValidating(object sender, CancelEventArgs e)
        {
            var theControl = (SpatialOperationPropertyCombobox)sender;
            // Shared by all three comboboxes. A null selection cancels validation with a message,
            // and any selection clears the message.
            if (theControl.SelectedItem == null)
            {
                e.Cancel = true;
                theControl.ErrorMessage = Resources.InterpolateCommand_EnumTypeControlValidating_Select_an_operation_type;
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }

        private static void MinPointsTextValidating(object sender, CancelEventArgs e)
        {
            var theControl = (SpatialOperationPropertyTextBox)sender;
            string textValue = theControl.ValueString;
            int result;
            // Non-integer text such as 2.5 fails the parse and is rejected. Integers are accepted
            // only from 1 to 10 inclusive, so 0 and 11 are rejected while 10 passes.
            if (int.TryParse(textValue, out result))
            {
                // valid range for minium points
                if (result < 1 || result > 10)
                {
                    e.Cancel = true;
                    theControl.ErrorMessage = Resources.InterpolateCommand_MinPointsTextValidating_Minimal_required_sample_points_out_of_range;
                }
                else
                {
                    theControl.ErrorMessage = "";
                }
            }
            else
            {
                theControl.ErrorMessage = "";
                e.Cancel = true;
                theControl.ErrorMessage = Resources.InterpolateCommand_MinPointsTextValidating_Fill_in_a_valid_minimum_number_of_sample_points;
            }
        }

        private static void SearchCellTextValidating(object sender, CancelEventArgs e)
        {
            var theControl = (SpatialOperationPropertyTextBox)sender;
            string textValue = theControl.ValueString;
            double result;
            // Any parsable value above zero passes, for example 0.5. Zero, negatives and text that
            // does not parse are rejected.
            if (TryParseDouble(textValue, out result))
            {
                // valid range for search cell size
                if (result <= 0)
                {
                    e.Cancel = true;
                    theControl.ErrorMessage = Resources.InterpolateCommand_SearchCellTextValidating_Relative_search_cell_size_should_be_positive;
                }
                else
                {
                    theControl.ErrorMessage = "";
                }
            }
            else
            {
                theControl.ErrorMessage = "";
                e.Cancel = true;
                theControl.ErrorMessage = Resources.InterpolateCommand_SearchCellTextValidating_Fill_in_a_valid_relative_search_cell_size;
            }
        }
    }
}
