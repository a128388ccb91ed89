/*
 * Presents a pair of spatial operation data and its layer as a tree node. The node shows the
 * data's name as text and the layer's visibility as its check box. Its icon tells whether the data
 * is its operation's output or one of its parameters. Checking the node shows or hides the layer,
 * and the context menu is the one for that layer.
 */
using System;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    /// <summary>
    /// An input or the output of a spatial operation, with the layer showing it.
    /// </summary>
    public class SpatialOperationDataLayerNodePresenter : TreeViewNodePresenterBase<Tuple<ISpatialOperationData, ILayer>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, Tuple<ISpatialOperationData, ILayer> nodeData)
        {
            // The pair is stored in Tag so that OnNodeChecked can find the layer again.
            node.Tag = nodeData;
            node.Text = nodeData.Item1.Name;
            node.Checked = nodeData.Item2.Visible;
            var operation = nodeData.Item1.Operation;
            // Output is recognised by reference, not by equality, and data without an operation
            // counts as a parameter.
            var isOutput = operation != null && ReferenceEquals(operation.Output, nodeData.Item1);
            node.Image = isOutput ? Resources.spatial_operation_output : Resources.spatial_operation_parameter;
        }

        public override void OnNodeChecked(ITreeNode node)
        {
            var layer = ((Tuple<ISpatialOperationData, ILayer>) node.Tag).Item2;
            // The layer is written only when its visibility differs from the check box.
            if (layer.Visible != node.Checked)
            {
                layer.Visible = node.Checked;
            }
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            return SpatialOperationSetLayerView.GetContextMenu(((Tuple<ISpatialOperationData, ILayer>) nodeData).Item2);
        }
    }
}
