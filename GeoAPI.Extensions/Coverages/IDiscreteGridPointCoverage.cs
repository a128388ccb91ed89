using ObraZo.Functions.Generic;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A coverage on the points of a structured (curvilinear) grid of Size1 by Size2 points, with
    /// the X and Y of each point.
    /// </summary>
    public interface IDiscreteGridPointCoverage : ICoverage
    {
        int Size1 { get; }

        int Size2 { get; }

        IVariable<int> Index1 { get; }

        IVariable<int> Index2 { get; }

        IVariable<double> X { get; }

        IVariable<double> Y { get; }

        /// <summary>
        /// Makes the grid size1 by size2 points at the given coordinates (row by row).
        /// </summary>
        void Resize(int size1, int size2, double[] x, double[] y);
    }
}
