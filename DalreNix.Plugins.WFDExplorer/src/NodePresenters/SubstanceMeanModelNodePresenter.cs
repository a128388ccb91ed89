/*
 * Locks down SubstanceMeanModel nodes in the tree view: the presenter builds on
 * ModelNodePresenterBase, which is given the GUI plugin, and overrides the remove, rename, drag
 * and drop checks so that each one refuses.
 */
namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    using ObraZo.Controls;
    using ObraZo.Shell.Gui;
    using ObraZo.Shell.Gui.Swf;
    using DalreNix.Plugins.WFDExplorer.Models;

    public class SubstanceMeanModelNodePresenter : ModelNodePresenterBase<SubstanceMeanModel>
    {
        public SubstanceMeanModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        /// <summary>
        /// Returning false blocks removal whatever the model's state.
        /// </summary>
        protected override bool CanRemove(SubstanceMeanModel model)
        {
            return false;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(SubstanceMeanModel nodeData)
        {
            return DragOperations.None;
        }

        /// <summary>
        /// Nothing may be dropped onto these nodes, whatever the item, the source node or the
        /// operations offered.
        /// </summary>
        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, 
            DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
