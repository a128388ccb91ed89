/*
 * Shows metric models in the project tree as fixed nodes that cannot be removed, renamed, dragged
 * or receive drops; other behaviour comes from the base presenter.
 */
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.WFDExplorer.Models;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class MetricModelNodePresenter : ModelNodePresenterBase<MetricModel>
    {
        /// <summary>
        /// Passes the GUI plugin straight to the base presenter.
        /// </summary>
        public MetricModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        protected override bool CanRemove(MetricModel model)
        {
            return false;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(MetricModel nodeData)
        {
            return DragOperations.None;
        }

        /// <summary>
        /// Refused for any item, source or target.
        /// </summary>
        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
