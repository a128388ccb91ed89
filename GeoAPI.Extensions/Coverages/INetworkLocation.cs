using System;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using ObraZo.Utils;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A place on a network: a branch and the chainage (distance from the branch's start) on it.
    /// Locations sort by branch (in network order), then chainage.
    /// </summary>
    public interface INetworkLocation : IFeature, INameable, IComparable<INetworkLocation>, IComparable
    {
        IBranch Branch { get; set; }

        double Chainage { get; set; }

        INetwork Network { get; }
    }
}
