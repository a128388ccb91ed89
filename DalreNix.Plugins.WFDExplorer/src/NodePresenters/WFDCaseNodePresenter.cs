/*
 * Controls how WFDCase models appear in the project tree. Updating a node adds a wrench overlay to
 * its icon when the case has any measure collections, and the node can never be dragged or dropped
 * onto.
 */
namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    using ObraZo.Controls;
    using ObraZo.Shell.Core.Workflow;
    using ObraZo.Shell.Gui;
    using ObraZo.Utils.Drawing;
    using System;
    using ProjectExplorer.NodePresenters;
    using Models;
    using Properties;
    using System.Linq;

    public class WFDCaseNodePresenter : CompositeModelNodePresenter
    {
        public WFDCaseNodePresenter(GuiPlugin guiPlugin)
            : base(guiPlugin)
        {
        }

        public override Type NodeTagType
        {
            get
            {
                return typeof (WFDCase);
            }
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, CompositeModel compositeModel)
        {
            // The base update runs first, so the overlay is drawn on the image it sets; the
            // overlay covers the top-left at its full size.
            base.UpdateNode(parentNode, node, compositeModel);
            var wfdCase = compositeModel as WFDCase;

            if (wfdCase == null || !wfdCase.MeasureCollections.Any())
            {
                return;
            }

            node.Image = node.Image.AddOverlayImage(Resources.wrenchOverlay, 0, 0, Resources.wrenchOverlay.Width, Resources.wrenchOverlay.Height);
        }

        /// <summary>
        /// Always None, whatever the node.
        /// </summary>
        public override DragOperations CanDrag(CompositeModel nodeData)
        {
            return DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }
    }
}
