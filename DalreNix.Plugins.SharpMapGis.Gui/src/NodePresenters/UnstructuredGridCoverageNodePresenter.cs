/*
 * Shows an UnstructuredGridCoverage in the tree with its name and a fixed icon.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.NodePresenters
{
    public class UnstructuredGridCoverageNodePresenter : TreeViewNodePresenterBaseForPluginGui<UnstructuredGridCoverage>
    {
        #region Icons

        /// <summary>
        /// The resource image is scaled to 16 by 16 once, and this public static Bitmap is shared
        /// by every node.
        /// </summary>
        public static readonly Bitmap UnstrucCoverageIcon = new Bitmap(Resources.unstrucWater, 16, 16);
        #endregion

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, UnstructuredGridCoverage nodeData)
        {

            node.Text = nodeData.Name;
            node.Image = UnstrucCoverageIcon;
        }
    }
}
