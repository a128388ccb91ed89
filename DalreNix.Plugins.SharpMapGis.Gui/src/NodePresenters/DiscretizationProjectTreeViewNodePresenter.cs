/*
 * Presents Discretization data in the project tree. It picks the node icon from whether the
 * discretization has any locations, and it allows dragging by move or copy. The two icons are read
 * from resources once into static fields that all instances share. Node text is not set here.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.NodePresenters
{
    public class DiscretizationProjectTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<Discretization>
    {
        private static readonly Bitmap DiscretizationEmptyIcon = Resources.discretization_empty;
        private static readonly Bitmap DiscretizationIcon = Resources.discretization;

        public override ObraZo.Controls.DragOperations CanDrag(Discretization nodeData)
        {
            return DragOperations.Move | DragOperations.Copy;
        }
        /// <summary>
        /// The parameterless constructor gives the base no plugin; the other one hands the
        /// GuiPlugin to the base.
        /// </summary>
        public DiscretizationProjectTreeViewNodePresenter() {}

        public DiscretizationProjectTreeViewNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) {}

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, Discretization nodeData)
        {
            // Example: a discretization with 0 location values gets the empty icon; one with 1 or
            // more gets the normal icon.
            node.Image = nodeData.Locations.Values.Count == 0 ? DiscretizationEmptyIcon : DiscretizationIcon;
        }
    }
}
