/*
 * Shows an ecological network filter in the tree with a layers icon, adding a wrench overlay when
 * the filter uses measures.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class EcologicalNetworkFilterNodePresenter : TreeViewNodePresenterBase<EcologicalNetworkFilter>
    {
		public override void UpdateNode(ITreeNode parentNode, ITreeNode node, EcologicalNetworkFilter ecologicalNetworkFilter)
        {
            node.Image = Resources.leaf_layers;

            if (!ecologicalNetworkFilter.UsesMeasures())
                return;

            // The overlay is drawn at the top-left corner at its own full width and height.
            node.Image = ImageExtensions.AddOverlayImage(node.Image, Resources.wrenchOverlay, 0, 0, Resources.wrenchOverlay.Width, Resources.wrenchOverlay.Height);
        }
    }
}
