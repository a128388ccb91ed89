/*
 * Tree view presenter for evented lists of temperatures that gives each such node the beaker icon;
 * the list's contents do not affect the node.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;

using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class SubstancesAndProcessesViewModelNodePresenter : TreeViewNodePresenterBase<IEventedList<Temperature>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<Temperature> nodeData)
        {
            node.Image = Resources.beaker;
        }
    }
}
