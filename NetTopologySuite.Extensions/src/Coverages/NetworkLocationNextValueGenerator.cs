using System.Linq;
using GeoAPI.Extensions.Coverages;
using ObraZo.Functions.Generic;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// The next location of a network coverage (a new row of its table): on the branch of the
    /// last location, halfway between the last chainage and the end of the branch; on the first
    /// branch at chainage 0 when there is no location yet.
    /// </summary>
    public class NetworkLocationNextValueGenerator : NextValueGenerator<INetworkLocation>
    {
        private readonly INetworkCoverage networkCoverage;

        public NetworkLocationNextValueGenerator(INetworkCoverage networkCoverage)
        {
            this.networkCoverage = networkCoverage;
        }

        public override INetworkLocation GetNextValue()
        {
            var locations = networkCoverage.Locations.Values;
            if (locations.Count == 0)
            {
                var firstBranch = networkCoverage.Network.Branches.FirstOrDefault();
                return firstBranch != null ? new NetworkLocation(firstBranch, 0.0) : null;
            }

            var last = locations[locations.Count - 1];
            var branchLength = last.Branch.Length;
            return new NetworkLocation(last.Branch, last.Chainage + (branchLength - last.Chainage) / 2.0);
        }
    }
}
