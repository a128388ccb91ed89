/*
 * Builds a merge spatial operation that takes the coverage output of the selected spatial
 * operation as its input coverage. The command applies to plain coverages only, excluding network
 * and feature coverages. It is enabled only when the selected operation is enabled, not dirty, has
 * both a parent and a grandparent, outputs such a coverage, and passes CheckGrid. CheckGrid
 * compares the unstructured grid of the selected output with the grid in the grandparent's last
 * operation data. CreateSpatialOperation asks for the pointwise operation type, builds a
 * MergeSpatialDataOperation and links the selected output to it; if no suitable output is
 * selected, it logs an error and returns null.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils.Binding;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.SpatialOperations;
using ObraZo.Utils;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    /// <summary>
    /// Command to execute the spatial operation that merges coverages.
    /// </summary>
    public class MergeSpatialDataCommand : SpatialOperationCommandBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MergeSpatialDataCommand));

        protected override bool FeatureTypeIsSupported(Type type)
        {
            // A type passes only if it is a coverage and is neither a network coverage nor a
            // feature coverage.
            return (base.FeatureTypeIsSupported(type) && (typeof (ICoverage).IsAssignableFrom(type) && 
                                                          !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                          !typeof (IFeatureCoverage).IsAssignableFrom(type)));
        }

        public override bool Enabled
        {
            get
            {
                ISpatialOperation selectedOperation = GetSelectedOperation();
                // The terms are evaluated left to right. IsSelectableOperation therefore screens
                // out a null operation and a missing parent or grandparent before the output type
                // is read and before CheckGrid walks up to the grandparent.
                return IsEnabledForLayer(SourceLayer) && ValidSelectedFeatures && IsSelectableOperation(selectedOperation) &&
                       (typeof(ICoverage).IsAssignableFrom(selectedOperation.Output.FeatureType) && 
                       !typeof(INetworkCoverage).IsAssignableFrom(selectedOperation.Output.FeatureType) && 
                       !typeof(IFeatureCoverage).IsAssignableFrom(selectedOperation.Output.FeatureType) &&
                       CheckGrid(selectedOperation));
            }
        }

        private bool IsSelectableOperation(ISpatialOperation operation)
        {
            // Parent.Parent must exist because CheckGrid asks that ancestor for its last operation
            // data.
            return operation != null && operation.Enabled && !operation.Dirty &&
                operation.Parent != null && operation.Parent.Parent != null;
        }

        private bool CheckGrid(ISpatialOperation selectedOperation)
        {
            ISpatialOperationData selectedOutputData = selectedOperation.Output;
            // Only the first feature of each output is compared. The as cast yields null for any
            // other coverage type, which makes the check fail.
            var selectedUnstructuredGridCoverage = selectedOutputData.Provider.Features[0] as UnstructuredGridCoverage;
            if (selectedUnstructuredGridCoverage == null)
            {
                return false;
                
            }

            // The reference is the last operation data of the selected operation's grandparent; a
            // missing result or provider disables the command.
            ISpatialOperationData operationData = selectedOperation.Parent.Parent.GetLastOperationData();
            if(operationData == null || operationData.Provider == null)
            {
                return false;
            }
            var lastUnstructuredGridCoverage = operationData.Provider.Features[0] as UnstructuredGridCoverage;
            
            if (lastUnstructuredGridCoverage == null)
            {
                return false;
            }

            // The same grid instance is accepted at once, without comparing contents.
            if (selectedUnstructuredGridCoverage.Grid == lastUnstructuredGridCoverage.Grid)
            {
                return true;
            }

            // Otherwise the two grids count as the same only if their vertices, edges, flow links
            // and cells all match element by element, in order, using each element's equality. For
            // example, identical vertex lists with one edge in a different position give false.
            return selectedUnstructuredGridCoverage.Grid.Vertices.SequenceEqual(lastUnstructuredGridCoverage.Grid.Vertices) &&
                   selectedUnstructuredGridCoverage.Grid.Edges.SequenceEqual(lastUnstructuredGridCoverage.Grid.Edges) &&
                   selectedUnstructuredGridCoverage.Grid.FlowLinks.SequenceEqual(lastUnstructuredGridCoverage.Grid.FlowLinks) &&
                   selectedUnstructuredGridCoverage.Grid.Cells.SequenceEqual(lastUnstructuredGridCoverage.Grid.Cells);
        }

        protected override ILayer GetTargetLayer()
        {
            return SourceLayer;
        }
        
        protected override ISpatialOperationSet GetSelectedOperationSet()
        {
            return GetOrCreateSpatialOperationSet(SourceLayer);
        }
        
        protected override bool IsEnabledForLayer(ILayer layer)
        {
            // A null layer returns false before its feature type is looked up.
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        protected override string GetOperationPrefix()
        {
            return Resources.MergeSpatialDataCommand_GetOperationPrefix_Merge_spatial_data;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {

            var inputForm = new SpatialOperationInputForm{Text = Resources.MergeSpatialDataOperationProperties_DisplayName};

            var operationControl = new SpatialOperationPropertyCombobox {LabelText = Resources.ValueOperation_Operation_DisplayName};
            operationControl.SetDataSource(EnumBindingHelper.ToList<PointwiseOperationType>(), "Key", "Value");
            // Override is preselected, so the dialog can be accepted as it opens.
            operationControl.SelectedItem = PointwiseOperationType.Override;
            operationControl.Validating += EnumTypeControlValidating;
            inputForm.AddPropertyPanel(operationControl);

            if (inputForm.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }

            var selectedItem = (PointwiseOperationType)operationControl.SelectedItem;

            var op = new MergeSpatialDataOperation { 
                OperationType = selectedItem
            };

            ISpatialOperation selectedOperation = GetSelectedOperation();

            // The selected operation is fetched again after the dialog and must still output a
            // plain coverage; only then is its output linked as the input coverage.
            if (selectedOperation != null && typeof (ICoverage).IsAssignableFrom(selectedOperation.Output.FeatureType) &&
                !typeof (INetworkCoverage).IsAssignableFrom(selectedOperation.Output.FeatureType) &&
                !typeof(IFeatureCoverage).IsAssignableFrom(selectedOperation.Output.FeatureType))
            {
                op.LinkInput("input coverage", selectedOperation.Output);
                return op;
            }
            
            // Without a suitable coverage, the dialog result is discarded and null is returned.
            logger.Error(Resources.InterpolateCommand_CreateSpatialOperation_Could_not_interpolate__because_no_sample_set_was_selected_);
            return null;
        }

        private static void EnumTypeControlValidating(object sender, CancelEventArgs e)
        {
            var theControl = (SpatialOperationPropertyCombobox)sender;
            // A null selection cancels validation with a message, and any selection clears the
            // message.
            if (theControl.SelectedItem == null)
            {
                e.Cancel = true;
                theControl.ErrorMessage = Resources.MergeCommand_EnumTypeControlValidating_Select_an_operation_type;
            }
            else
            {
                theControl.ErrorMessage = "";
            }
        }
    }
}
