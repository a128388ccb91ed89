using ObraZo.Utils;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    /// <summary>
    /// <see cref="SubAreaNodeRelation"/> is a multiplicity relation class between <see cref="SubArea"/>
    /// and <see cref="WFDNode"/> about the n to m (n=nodes,m=subareas) relation. <see cref="WFDNode"/>
    /// can belong to multiple <see cref="SubArea"/>s
    /// </summary>
    public class SubAreaNodeRelation : Unique<long>
    {
        /// <summary>
        /// A node may appear in relations of several sub-areas.
        /// </summary>
        public WFDNode Node { get; set; }

        /// <summary>
        /// This is the share of the node assigned to the owning sub-area.
        /// </summary>
        public float Fraction { get; set; }
    }
}
