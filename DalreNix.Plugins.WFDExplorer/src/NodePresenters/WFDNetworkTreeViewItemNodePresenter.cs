/*
 * Tree view presenter that gives each network tree item node the table icon, regardless of the
 * item's data.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WFDNetworkTreeViewItemNodePresenter : TreeViewNodePresenterBase<WFDNetworkTreeViewItem>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WFDNetworkTreeViewItem nodeData)
        {
            node.Image = Resources.table;
        }
    }
}
