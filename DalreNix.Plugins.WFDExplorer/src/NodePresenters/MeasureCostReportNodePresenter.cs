/*
 * Marks tree nodes holding a measure cost report with the costs icon, changing nothing else about
 * the node.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Coverages;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class MeasureCostReportNodePresenter : TreeViewNodePresenterBase<MeasureCostReport>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, MeasureCostReport nodeData)
        {
            // Text and children stay untouched.
            node.Image = Resources.Costs;
        }
    }
}
