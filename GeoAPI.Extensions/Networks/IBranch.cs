namespace GeoAPI.Extensions.Networks
{
    /// <summary>
    /// A connection of a network from its source node to its target node.
    /// </summary>
    public interface IBranch : INetworkFeature
    {
        INode Source { get; set; }

        INode Target { get; set; }

        /// <summary>
        /// Length along the branch; locations on the branch have a chainage from 0 to Length.
        /// </summary>
        double Length { get; set; }
    }
}
