/*
 * Shows a water quality model as a tree node. If the model has any measures, a wrench overlay is
 * drawn on the node image. The node cannot be removed, renamed, dragged or used as a drop target.
 */
using System.Drawing;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WaterQualityModelNodePresenter : ModelNodePresenterBase<WaterQualityModel>
    {
        public WaterQualityModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) { }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WaterQualityModel model)
        {
            // The base update runs first, so the overlay is drawn onto the image it sets.
            base.UpdateNode(parentNode, node, model);

            // Models without measures keep the plain image from the base update.
            if (!model.Measures.Any())
            {
                return;
            }

            // Places the overlay at the top-left corner at its full width and height.
            node.Image = node.Image.AddOverlayImage(
                        Resources.wrenchOverlay,
                        0,
                        0,
                        Resources.wrenchOverlay.Width,
                        Resources.wrenchOverlay.Height);
        }

        /// <summary>
        /// Returns false whatever the model holds, so the node can never be removed.
        /// </summary>
        protected override bool CanRemove(WaterQualityModel model)
        {
            return false;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(WaterQualityModel nodeData)
        {
            return DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
