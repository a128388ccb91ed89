using GeoAPI.Extensions.Coverages;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// The computational points (grid points) of a network.
    /// </summary>
    public class Discretization : NetworkCoverage, IDiscretization
    {
        public Discretization() : base("computational grid", false)
        {
        }
    }
}
