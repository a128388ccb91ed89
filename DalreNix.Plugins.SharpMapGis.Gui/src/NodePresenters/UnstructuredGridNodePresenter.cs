/*
 * Shows an UnstructuredGrid node with a fixed localized label instead of the grid's own name, plus
 * a small icon.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using NetTopologySuite.Extensions.Grids;

namespace DalreNix.Plugins.SharpMapGis.Gui.NodePresenters
{
    public class UnstructuredGridNodePresenter : TreeViewNodePresenterBaseForPluginGui<UnstructuredGrid>
    {
        #region Icons

        /// <summary>
        /// Scaled to 16 by 16 once and shared by all instances.
        /// </summary>
        private static readonly Bitmap UnstrucIcon = new Bitmap(Resources.unstruc, 16, 16);
        #endregion

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, UnstructuredGrid nodeData)
        {
            node.Text = Resources.UnstructuredGridNodePresenter_UpdateNode_Grid;
            node.Image = UnstrucIcon;
        }
    }
}
