using GeoAPI.Extensions.Feature;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A cell of a regular grid coverage, at the grid point X, Y.
    /// </summary>
    public interface IRegularGridCoverageCell : IFeature
    {
        double X { get; set; }

        double Y { get; set; }

        IRegularGridCoverage RegularGridCoverage { get; set; }
    }
}
