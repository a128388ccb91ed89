/*
 * Gives tree view nodes that show a water flow coverage their icon, and sets nothing else on the
 * node.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WaterFlowCoverageNodePresenter : TreeViewNodePresenterBase<WaterFlowCoverage>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WaterFlowCoverage nodeData)
        {
            // The parent node and coverage data are ignored, so each coverage node gets the same
            // image.
            node.Image = Resources.layers;
        }
    }
}
