using ObraZo.Utils.Collections.Generic;

namespace GeoAPI.Extensions.Networks
{
    /// <summary>
    /// A point of a network where branches start and end.
    /// </summary>
    public interface INode : INetworkFeature
    {
        /// <summary>
        /// The branches whose target is this node.
        /// </summary>
        IEventedList<IBranch> IncomingBranches { get; }

        /// <summary>
        /// The branches whose source is this node.
        /// </summary>
        IEventedList<IBranch> OutgoingBranches { get; }
    }
}
