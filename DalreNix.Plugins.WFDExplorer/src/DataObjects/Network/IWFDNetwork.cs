/*
 * Network contract that adds add, remove and contains for both WFD nodes and WFD links to
 * INetwork, and exposes enumerable views of links, nodes and several node kinds.
 */
using System.Collections.Generic;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using GeoAPI.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network
{
    /// <summary>
    /// Because IRepository is implemented twice, Add, Remove and Contains are overloaded by
    /// argument type.
    /// </summary>
    public interface IWFDNetwork : INetwork,
                                   IRepository<IWFDNode>,
                                   IRepository<IWFDLink>
    {
        IEnumerable<IWFDLink> WFDLinks { get; }
        IEnumerable<IWFDNode> WFDNodes { get; }

        IEnumerable<ISourceNode> SourceNodes { get; }
        IEnumerable<SurfaceWaterUnit> SurfaceWaterUnits { get; }
        IEnumerable<DrainageBasin> DrainageBasins { get; }
        IEnumerable<WaterBody> WaterBodies { get; }

        /// <summary>
        /// Editable tag lists that sit beside the filtered link and node enumerations declared
        /// below.
        /// </summary>
        IEventedList<string> WFDLinkTagFilter { get; }
        IEventedList<string> WFDNodeTagFilter { get; }
        IEnumerable<IWFDLink> FilteredWFDLinks { get; }
        IEnumerable<IWFDNode> FilteredWFDNodes { get; }
    }
}
