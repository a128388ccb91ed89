/*
 * Tree view presenter for measure items that shows a wrench-collection icon when the item is used
 * as a collection list and a single wrench otherwise.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class MeasureTreeViewItemNodePresenter : TreeViewNodePresenterBase<MeasuresTreeViewItem>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node,MeasuresTreeViewItem nodeData)
        {
             node.Image = nodeData.UseAsCollectionList ? Properties.Resources.wrenchCollection : Properties.Resources.wrench;
        }
    }
}
