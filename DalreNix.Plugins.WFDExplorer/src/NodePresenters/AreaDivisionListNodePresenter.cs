/*
 * Gives the tree node for a list of AreaDivision the puzzle-arrow icon; labels and other node
 * behaviour are left to the base presenter.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    /// <summary>
    /// <see cref="TreeViewNodePresenterBase{T}"/> implementation for <see cref="IEventedList{T}"/> of <see cref="AreaDivision"/>.
    /// </summary>
    public class AreaDivisionListNodePresenter : TreeViewNodePresenterBase<IEventedList<AreaDivision>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<AreaDivision> nodeData)
        {
            // Set on every update whatever the list holds, including an empty list, so the icon
            // never depends on the data.
            node.Image = Resources.puzzle__arrow;
        }
    }
}
