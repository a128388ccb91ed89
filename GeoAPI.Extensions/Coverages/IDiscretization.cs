namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// The computational points of a network: a network coverage whose locations are the points.
    /// </summary>
    public interface IDiscretization : INetworkCoverage
    {
    }
}
