using System;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils;

namespace GeoAPI.Extensions.Networks
{
    /// <summary>
    /// A node or branch of a network.
    /// </summary>
    public interface INetworkFeature : IFeature, INameable, INotifyPropertyChange, IComparable, IComparable<INetworkFeature>
    {
        /// <summary>
        /// The network that holds the feature, set when the feature is added to it.
        /// </summary>
        INetwork Network { get; set; }
    }
}
