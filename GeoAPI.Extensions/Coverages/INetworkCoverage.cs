using GeoAPI.Extensions.Networks;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Collections;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A coverage with values at locations on a network, interpolated along the branches between
    /// them.
    /// </summary>
    public interface INetworkCoverage : ICoverage
    {
        INetwork Network { get; set; }

        /// <summary>
        /// The argument whose values are the network locations.
        /// </summary>
        IVariable<INetworkLocation> Locations { get; }

        /// <summary>
        /// The value of the first component at the location, interpolated between the locations of
        /// its branch.
        /// </summary>
        T Evaluate<T>(INetworkLocation location);

        /// <summary>
        /// Removes the locations on the branch with their values.
        /// </summary>
        void ClearLocations(IBranch branch);

        /// <summary>
        /// Raised when the nodes or branches of the network change.
        /// </summary>
        event NotifyCollectionChangedEventHandler NetworkCollectionChanged;
    }
}
