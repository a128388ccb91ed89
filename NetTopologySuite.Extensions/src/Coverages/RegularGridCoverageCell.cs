using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A cell of a regular grid coverage as a feature (its geometry is the cell's outline).
    /// </summary>
    public class RegularGridCoverageCell : Feature, IRegularGridCoverageCell
    {
        public virtual double X { get; set; }

        public virtual double Y { get; set; }

        public virtual IRegularGridCoverage RegularGridCoverage { get; set; }
    }
}
