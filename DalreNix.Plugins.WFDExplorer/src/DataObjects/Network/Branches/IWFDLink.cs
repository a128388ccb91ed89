/*
 * Network branch that stores evented flows through IRepository, carries a settable tag and can be
 * compared with network features.
 */
using System;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.Networks;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches
{
    public interface IWFDLink : IBranch, IRepository<Flow>, IComparable<INetworkFeature>
    {
        IEventedList<Flow> Flows { get; }
        string Tag { get; set; }
    }
}
