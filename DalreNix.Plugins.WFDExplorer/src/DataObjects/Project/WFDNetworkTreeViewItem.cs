/*
 * Tree-view item with a long identity from Unique<long>, holding the network it shows and the kind
 * of item it is.
 */
using System.Diagnostics.CodeAnalysis;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    public class WFDNetworkTreeViewItem : Unique<long>
    {
        public WFDNetwork Network { get; set; }
        public WFDNetworkTreeViewItemType WFDNetworkTreeViewItemType { get; set; }
    }
}
