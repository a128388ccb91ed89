/*
 * Shows a DiscreteGridPointCoverage in the project tree with its name and the 2D grid function
 * icon, and lets it be moved or copied by dragging.
 */
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Core;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.NodePresenters
{
    public class DiscreteGridPointCoverageTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<DiscreteGridPointCoverage>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, DiscreteGridPointCoverage data)
        {
            node.Text = data.Name;
            node.Image = Resources.FunctionGrid2D;
        }

        public override ObraZo.Controls.DragOperations CanDrag(DiscreteGridPointCoverage nodeData)
        {
            // Returning both flags lets a drag of this node offer either a move or a copy.
            return DragOperations.Move | DragOperations.Copy;
        }
    }
}
