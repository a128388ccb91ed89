/*
 * Names the item groups of the network tree view. Each group carries a Description text that can
 * be read through reflection.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    public enum WFDNetworkTreeViewItemType
    {
        [Description("Nodes")]
        Nodes,

        [Description("Links and flows")]
        LinksAndFlows,

        [Description("Point sources")]
        PointSources,

        [Description("Diffuse sources")]
        DiffuseSources,

        [Description("Ecological variables")]
        EcologicalVariables
    }
}
