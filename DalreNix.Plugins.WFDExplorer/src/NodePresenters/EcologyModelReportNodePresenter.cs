/*
 * Tree view presenter that marks each ecology model report node with the report icon and changes
 * nothing else on the node.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class EcologyModelReportNodePresenter : TreeViewNodePresenterBase<EcologyModelReport>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, EcologyModelReport nodeData)
        {
            node.Image = Resources.report;
        }
    }
}
