using System.Linq;
using GeoAPI.Extensions.Coverages;

namespace SharpMap.Layers
{
    internal class RegularRenderableGridAdaptor : ICurvilinearRenderableGridAdaptor
    {
        private readonly IRegularGridCoverage regularGridCoverage;
        private readonly double[] xvalues;
        private readonly double[] yvalues;

        public RegularRenderableGridAdaptor(IRegularGridCoverage regularGridCoverage)
        {
            this.regularGridCoverage = regularGridCoverage;
            xvalues = regularGridCoverage.X.Values.ToArray();
            yvalues = regularGridCoverage.Y.Values.ToArray();
        }

        public int NumberOfCellsX
        {
            // Counts are swapped against the coverage axes because the vertex getters below index
            // Y with i and X with j.
            get { return regularGridCoverage.SizeY + 1; }
        }

        public int NumberOfCellsY
        {
            get { return regularGridCoverage.SizeX + 1; }
        }

        public double GetVertexX(int i, int j)
        {
            return GetVertexByIndex(j, xvalues, regularGridCoverage.SizeX, regularGridCoverage.DeltaX);
        }

        public double GetVertexY(int i, int j)
        {
            return GetVertexByIndex(i, yvalues, regularGridCoverage.SizeY, regularGridCoverage.DeltaY);
        }

        /// <summary>
        /// An empty axis yields 0. With NorthEast points the values are used directly as vertices,
        /// and the last index repeats the final value. Otherwise vertices are midpoints, with the
        /// ends extrapolated half the grid's spacing (delta), so an axis of one value works too.
        /// </summary>
        private double GetVertexByIndex(int index, double[] values, int maxSize, double delta)
        {
            if (values.Length == 0) return 0;
            if (regularGridCoverage.PointPosition == RegularGridPointPosition.NorthEast)
            {
                if (index != maxSize)
                {
                    return values[index];
                }
                return values[index - 1];
            }
            else
            {
                if (index == 0)
                {
                    return values[0] - 0.5 * delta;
                }
                else if (index == maxSize)
                {
                    return values[index - 1] + 0.5 * delta;
                }
                return values[index] - 0.5 * (values[index] - values[index - 1]);
            }
        }
    }
}
