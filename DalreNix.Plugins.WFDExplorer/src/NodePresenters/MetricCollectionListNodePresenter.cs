/*
 * Gives the tree node for a list of MetricCollection the ruler icon; apart from UpdateNode, node
 * behaviour is left to the base presenter.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    /// <summary>
    /// <see cref="TreeViewNodePresenterBase{T}"/> implementation for <see cref="IEventedList{T}"/> of <see cref="MetricCollection"/>.
    /// </summary>
    public class MetricCollectionListNodePresenter : TreeViewNodePresenterBase<IEventedList<MetricCollection>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<MetricCollection> nodeData)
        {
            // Set on every update whatever the list holds, including an empty list, so the icon
            // stays the same.
            node.Image = Resources.ruler;
        }

        /// <summary>
        /// Public parameterless constructor so the presenter can be created without arguments.
        /// </summary>
        public MetricCollectionListNodePresenter() {}
    }
}
