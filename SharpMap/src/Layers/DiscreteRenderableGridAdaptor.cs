/*
 * Lets CurvilinearRenderableGrid read a discrete grid point coverage. Size1 and Size2 give the
 * point counts along the two axes, and the coverage's X and Y value arrays give each point's
 * coordinates.
 */
using GeoAPI.Extensions.Coverages;

namespace SharpMap.Layers
{
    internal class DiscreteRenderableGridAdaptor : ICurvilinearRenderableGridAdaptor
    {
        private readonly IDiscreteGridPointCoverage discreteGridPointCoverage;

        public DiscreteRenderableGridAdaptor(IDiscreteGridPointCoverage discreteGridPointCoverage)
        {
            this.discreteGridPointCoverage = discreteGridPointCoverage;
        }

        /// <summary>
        /// Counts grid points, not cells. The renderable grid treats each index pair as a vertex.
        /// </summary>
        public int NumberOfCellsX
        {
            get
            {
                return discreteGridPointCoverage.Size1;
            }
        }

        public int NumberOfCellsY
        {
            get
            {
                return discreteGridPointCoverage.Size2;
            }
        }

        /// <summary>
        /// A point whose X and Y values are both NaN is dropped as missing by the renderable grid.
        /// </summary>
        public double GetVertexX(int i, int j)
        {
            return discreteGridPointCoverage.X.Values[i, j];
        }

        public double GetVertexY(int i, int j)
        {
            return discreteGridPointCoverage.Y.Values[i, j];
        }
    }
}
