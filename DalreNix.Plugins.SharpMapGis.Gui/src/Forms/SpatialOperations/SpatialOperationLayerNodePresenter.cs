/*
 * Shows a spatial operation layer as a tree node. UpdateNode takes the node text from the
 * operation's ToString and the checked state from layer visibility, and picks an image from the
 * operation's enabled and dirty state. The image lookup first tries a per-instance table filled by
 * AddNodePresenterType, then falls back to a chain of type tests. Child nodes pair each input and
 * the output of an enabled operation with the layer whose DataSource matches its Provider. The
 * context menu, the removal check and deletion are all passed to static methods of
 * SpatialOperationSetLayerView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GisSharpBlog.NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Extensions.CoordinateSystems;
using SharpMap.Layers;
using SharpMap.SpatialOperations;
using SharpMap.UI;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    public class SpatialOperationLayerNodePresenter : TreeViewNodePresenterBase<SpatialOperationLayer>
    {
        /// <summary>
        /// Keyed by the exact runtime type from operation.GetType(), so a registered image covers
        /// that type only and not its subclasses.
        /// </summary>
        private Dictionary<Type, Image> typeDictionary;
        public SpatialOperationLayerNodePresenter()
        {
            typeDictionary = new Dictionary<Type, Image>();
        }

        /// <summary>
        /// Renaming is refused for every node.
        /// </summary>
        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }
        /// <summary>
        /// Updates the node using data from the layer (title/check/visible)
        /// </summary>
        /// <param name="node"></param>
        /// <param name="layer"></param>
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, SpatialOperationLayer layer)
        {
            node.Tag = layer;
            node.Text = GetOperationText(layer.Operation);
            node.Checked = layer.Visible;
            node.ShowCheckBox = false;

            // A disabled operation is collapsed, greyed and given the disabled image whatever its
            // type, so the lookup and its type table are skipped.
            if (!layer.Operation.Enabled)
            {
                node.Collapse(true);
                node.ForegroundColor = Color.LightGray;
                node.Image = Resources.disabled_operation;
            }
            else
            {
                node.ForegroundColor = Color.Black;
                node.Image = GetSpatialOperationImage(layer.Operation);
            }

            if(layer.Operation.Dirty)
            {
                // This runs after either branch, so a disabled operation that is dirty also gets
                // the exclamation overlay on top of the disabled image.
                node.Image = node.Image.AddOverlayImage(Resources.exclamation,6,6,10,10 );
            }
        }

        private static string GetOperationText(ISpatialOperation operation)
        {
            return operation.ToString();
        }

        protected virtual Image GetSpatialOperationImage(ISpatialOperation operation)
        {
            Image image;
            // A registered image takes precedence over every built-in type test below.
            if (typeDictionary.TryGetValue(operation.GetType(), out image))
            {
                return image;
            }
            
            // Used when no test matches. The tests are not else-if, so when a type passes more
            // than one (a subclass of a listed class), the last matching test wins. The result is
            // not stored in typeDictionary.
            image = Resources.FunctionGrid2D;
            if (operation is ContourOperation)
                image = Resources.pipette;
            if (operation is CropOperation)
                image = Resources.crop;
            if (operation is ImportSamplesOperation)
                image = Resources.document_Import1;
            if (operation is InterpolateOperation)
                image = Resources.grid_2d;
            if (operation is SmoothingOperation)
                image = Resources.contrast_low;
            if (operation is GradientOperation)
                image = Resources.gradient;
            if (operation is SetValueOperation)
                image = Resources.paintcan;
            if (operation is AddSamplesOperation)
                image = Resources.points;
            if (operation is EraseOperation)
                image = Resources.eraser;
            if (operation is OverwriteValueOperation)
                image = Resources.marker;
            if (operation is CopyToSamplesOperation)
                image = Resources.points;
            if (operation is CopyToSpatialDataOperation)
                image = Resources.copied_spatialdata;
            if (operation is MergeSpatialDataOperation)
                image = Resources.merge;

            return image;
        }

        /// <summary>
        /// Node.Tag must be an ILayer; UpdateNode sets it to the layer. Visible is written only
        /// when it differs from the checkbox.
        /// </summary>
        public override void OnNodeChecked(ITreeNode node)
        {
            var layer = (ILayer) node.Tag;
            if (layer.Visible != node.Checked)
                layer.Visible = node.Checked;
        }
        /// <summary>
        /// This is a lazy iterator, so the exception below is raised while the children are
        /// enumerated, not when the method is called. A disabled operation yields no children.
        /// </summary>
        public override IEnumerable GetChildNodeObjects(SpatialOperationLayer parentNodeData, ITreeNode node)
        {
            if (parentNodeData.Operation.Enabled)
            {
                foreach (var inputData in parentNodeData.Operation.Inputs)
                {
                    var inputData1 = inputData;
                    // Inputs are matched with object.Equals, and a missing layer throws. The
                    // output at the next lookup is matched with ==, and a missing output layer is
                    // skipped.
                    var layer = parentNodeData.Layers.FirstOrDefault(l => Equals(l.DataSource, inputData1.Provider));

                    if (layer == null)
                    {
                        // this should never happen
                        throw new Exception(Resources.SpatialOperationLayerNodePresenter_GetChildNodeObjects_Cannot_find_layer_with_given_data_source__something_went_wrong_with_the_data_source_synchronization_);
                    }

                    // Each child object is a tuple of the operation data and its layer.
                    yield return new System.Tuple<ISpatialOperationData, ILayer>(inputData, layer);
                }

                // get output layer and yield it
                var outputData = parentNodeData.Operation.Output;
                var outputLayer = parentNodeData.Layers.FirstOrDefault(l => l.DataSource == outputData.Provider);
                if (outputLayer != null)
                {
                    yield return new System.Tuple<ISpatialOperationData, ILayer>(outputData, outputLayer);    
                }
            }
        }

        /// <summary>
        /// Returns menu to be shown in the treeview when user right clicks on a treenode with the specficied node data
        /// </summary>
        /// <param name="nodeData"></param>
        /// <returns></returns>
        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            // nodeData is cast with as, so anything that is not an ILayer is passed on as null.
            return SpatialOperationSetLayerView.GetContextMenu(nodeData as ILayer);
        }

        protected override bool CanRemove(SpatialOperationLayer nodeData)
        {
            return SpatialOperationSetLayerView.CanDeleteSelection(nodeData.Operation);
        }

        protected override bool RemoveNodeData(object parentNodeData, SpatialOperationLayer nodeData)
        {
            return SpatialOperationSetLayerView.DeleteOperation(nodeData.Operation);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the type is registered twice.
        /// </summary>
        public void AddNodePresenterType(Type operationType, Image nodePresenterImage)
        {
            typeDictionary.Add(operationType, nodePresenterImage);
        }
    }
}
