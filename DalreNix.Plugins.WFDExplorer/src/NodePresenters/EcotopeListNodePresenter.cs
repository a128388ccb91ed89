/*
 * Gives tree nodes holding an evented list of ecotopes a fixed icon; all other node behaviour
 * comes from the base presenter.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class EcotopeListNodePresenter : TreeViewNodePresenterBase<IEventedList<Ecotope>>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<Ecotope> nodeData)
        {
            // Only the image is set here.
            node.Image = Resources.block__arrow;
        }
    }
}
