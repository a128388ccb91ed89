/*
 * Presents a spatial operation set layer as a tree node and lists its layers as children. The node
 * shows the set's name, greyed when the set is disabled and marked with an exclamation overlay
 * when the set is dirty. A layer without a set falls back to its own name, black text and no
 * overlay. Whether the node may be removed, and the removal itself, are both decided by
 * SpatialOperationSetLayerView for the layer's SpatialOperationSet.
 */
using System.Collections;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.Api.Layers;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    /// <summary>
    /// A set of spatial operations in the operations tree: its input layer and the layers of its
    /// operations below it.
    /// </summary>
    public class SpatialOperationSetLayerNodePresenter : TreeViewNodePresenterBase<SpatialOperationSetLayer>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, SpatialOperationSetLayer layer)
        {
            node.Tag = layer;
            node.Text = layer.SpatialOperationSet != null ? layer.SpatialOperationSet.Name : layer.Name;
            node.Checked = layer.Visible;
            // The text is black when there is no set or the set is enabled, and light grey only
            // for a disabled set.
            node.ForegroundColor = layer.SpatialOperationSet == null || layer.SpatialOperationSet.Enabled ? Color.Black : Color.LightGray;

            Image image = Resources.layers_stack;
            if (layer.SpatialOperationSet != null && layer.SpatialOperationSet.Dirty)
            {
                // A dirty set gets the exclamation icon laid over the stacked-layers icon.
                image = image.AddOverlayImage(Resources.exclamation, 6, 6, 10, 10);
            }
            node.Image = image;
        }

        public override IEnumerable GetChildNodeObjects(SpatialOperationSetLayer parentNodeData, ITreeNode node)
        {
            // The child nodes are the set layer's own Layers.
            return parentNodeData.Layers;
        }

        public override void OnNodeChecked(ITreeNode node)
        {
            var layer = (ILayer) node.Tag;
            if (layer.Visible != node.Checked)
            {
                layer.Visible = node.Checked;
            }
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            return SpatialOperationSetLayerView.GetContextMenu(nodeData as ILayer);
        }

        protected override bool CanRemove(SpatialOperationSetLayer nodeData)
        {
            // Removal is checked and carried out for the layer's set, not for the layer itself.
            return SpatialOperationSetLayerView.CanDeleteSelection(nodeData.SpatialOperationSet);
        }

        protected override bool RemoveNodeData(object parentNodeData, SpatialOperationSetLayer nodeData)
        {
            return SpatialOperationSetLayerView.DeleteOperation(nodeData.SpatialOperationSet);
        }
    }
}
