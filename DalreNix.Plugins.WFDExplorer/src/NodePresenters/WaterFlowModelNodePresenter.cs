using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.ProjectExplorer;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    /// <summary>
    /// Provider of treeview node and context menu menu actions for <see cref="WaterFlowModel"/>
    /// </summary>
    public class WaterFlowModelNodePresenter : ModelNodePresenterBase<WaterFlowModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="guiPlugin"><see cref="GuiPlugin"/> the extension the node presenter is finally added to</param>
        public WaterFlowModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        /// <summary>
        /// The model cannot be removed, renamed, dragged or dropped onto from the tree.
        /// </summary>
        protected override bool CanRemove(WaterFlowModel model)
        {
            return false;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(WaterFlowModel nodeData)
        {
            return DragOperations.None;
        }

        /// <summary>
        /// No drop is accepted, whatever item or operation is offered.
        /// </summary>
        public override DragOperations CanDrop(
            object item,
            ITreeNode sourceNode,
            ITreeNode targetNode,
            DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
