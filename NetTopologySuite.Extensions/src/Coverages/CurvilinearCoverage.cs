using System.Collections.Generic;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage on a curvilinear grid, shown with its own grid layer.
    /// </summary>
    public class CurvilinearCoverage : DiscreteGridPointCoverage
    {
        public CurvilinearCoverage()
        {
        }

        public CurvilinearCoverage(int size1, int size2, IEnumerable<double> xValues, IEnumerable<double> yValues)
            : base(size1, size2, xValues, yValues)
        {
        }
    }
}
