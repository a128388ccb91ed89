/*
 * Labels a network coverage node in the tree with the coverage's name and a layers icon.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WFDNetworkCoverageNodePresenter : TreeViewNodePresenterBase<WFDNetworkCoverage>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WFDNetworkCoverage nodeData)
        {
            node.Text = nodeData.Name;
            node.Image = Properties.Resources.layers;
        }
    }
}
