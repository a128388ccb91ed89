/*
 * Shows an ecology model in the project tree, adding a wrench overlay to its icon when the model
 * has measures. Removing, renaming, dragging and dropping onto it are all refused.
 */
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.WFDExplorer.Models;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class EcologyModelNodePresenter : ModelNodePresenterBase<EcologyModel>
    {
        public EcologyModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) {}

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, EcologyModel model)
        {
            base.UpdateNode(parentNode, node, model);
            // Without measures, the icon set by the base class is left unchanged.
            if (!model.Measures.Any()) 
            {
                return;
            }
            // The overlay is drawn at the top-left corner at the wrench image's full width and
            // height.
            node.Image = node.Image.AddOverlayImage(Properties.Resources.wrenchOverlay, 0, 0, Properties.Resources.wrenchOverlay.Width, Properties.Resources.wrenchOverlay.Height);
        }

        //disable delete
        protected override bool CanRemove(EcologyModel model)
        {
            return false;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(EcologyModel nodeData)
        {
            return DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
