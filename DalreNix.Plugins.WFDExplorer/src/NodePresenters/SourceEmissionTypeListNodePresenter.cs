/*
 * Gives the tree node for a list of SourceEmissionType the script-arrow icon; labels and other
 * node behaviour are left to the base presenter.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    /// <summary>
    /// <see cref="TreeViewNodePresenterBase{T}"/> implementation for <see cref="IEventedList{T}"/> of <see cref="SourceEmissionType"/>.
    /// </summary>
    public class SourceEmissionTypeListNodePresenter : TreeViewNodePresenterBase<IEventedList<SourceEmissionType>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<SourceEmissionType> nodeData)
        {
            // Set on every update whatever the list holds, including an empty list.
            node.Image = Resources.script__arrow;
        }
    }
}
