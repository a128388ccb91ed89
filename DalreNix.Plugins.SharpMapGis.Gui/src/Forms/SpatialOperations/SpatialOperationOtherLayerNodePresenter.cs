/*
 * Presents a plain layer as a tree node with its name, a fixed icon and a check box bound to its
 * visibility. Checking the node writes the visibility back, and the context menu comes from
 * SpatialOperationSetLayerView.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    /// <summary>
    /// Any other layer in the operations tree, such as the input layer of a set.
    /// </summary>
    public class SpatialOperationOtherLayerNodePresenter : TreeViewNodePresenterBase<ILayer>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, ILayer layer)
        {
            // Tag keeps the layer so that OnNodeChecked can cast it back.
            node.Tag = layer;
            node.Text = layer.Name;
            node.Checked = layer.Visible;
            node.Image = Resources.FunctionGrid2D;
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
            // A nodeData that is not an ILayer is passed on as null.
            return SpatialOperationSetLayerView.GetContextMenu(nodeData as ILayer);
        }
    }
}
