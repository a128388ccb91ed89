/*
 * Shows discrete grid point coverages as tree nodes labelled with the coverage name and a 2D grid
 * icon, and lets them be dragged.
 */
namespace DalreNix.Plugins.SharpMapGis.NodePresenters
{
    using ObraZo.Controls;
    using ObraZo.Shell.Gui.Swf;
    using DalreNix.Plugins.SharpMapGis.Properties;
    using GeoAPI.Extensions.Coverages;

    public class DiscreteGridPointCoverageTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<IDiscreteGridPointCoverage>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IDiscreteGridPointCoverage data)
        {
            node.Text = data.Name;
            node.Image = Resources.FunctionGrid2D;
        }
        
        public override DragOperations CanDrag(IDiscreteGridPointCoverage nodeData)
        {
            // Both flags are combined, so move and copy are offered for every coverage node.
            return DragOperations.Move | DragOperations.Copy;
        }
    }
}
