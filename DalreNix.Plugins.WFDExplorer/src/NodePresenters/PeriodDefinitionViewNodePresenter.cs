/*
 * Sets the tree-view icon for nodes whose data is a PeriodDefinitionSet, and touches nothing else
 * on the node.
 */
namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    #region

    using System.Windows.Forms;
    using ObraZo.Controls;
    using ObraZo.Controls.Swf.TreeViewControls;
    using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
    using log4net;

    #endregion

    /// <summary>
    /// Presenter for <see cref="PeriodDefinitionSet"/>.
    /// </summary>
    public class PeriodDefinitionViewNodePresenter : TreeViewNodePresenterBase<PeriodDefinitionSet>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, PeriodDefinitionSet nodeData)
        {
            // The parent node and the data are ignored, so every PeriodDefinitionSet node gets the
            // same icon.
            node.Image = Properties.Resources.calendar__pencil;
        }
    }
}
