using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Utilities;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// An axis-parallel grid of equal cells: the pixels of a map view or the cells of a regular
    /// grid coverage. Cells are numbered row by row from the lower left (x fastest); points are
    /// arrays {x, y}.
    /// </summary>
    internal class CartesianVerticesGrid
    {
        /// <summary>
        /// The pixels of the view of the map.
        /// </summary>
        public CartesianVerticesGrid(IMap map)
            : this(map.WorldLeft, map.WorldTop - map.WorldHeight, map.PixelWidth, map.PixelHeight, map.Size.Width, map.Size.Height)
        {
        }

        /// <summary>
        /// The cells of the coverage.
        /// </summary>
        public CartesianVerticesGrid(IRegularGridCoverage coverage)
        {
            var offset = coverage.PointPosition == RegularGridPointPosition.CellCenter ? 0.5 : 1.0;
            Init(coverage.Origin.X - offset * coverage.DeltaX, coverage.Origin.Y - offset * coverage.DeltaY,
                 coverage.DeltaX, coverage.DeltaY, coverage.SizeX, coverage.SizeY);
        }

        protected CartesianVerticesGrid(double minX, double minY, double cellSizeX, double cellSizeY, int cellCountX, int cellCountY)
        {
            Init(minX, minY, cellSizeX, cellSizeY, cellCountX, cellCountY);
        }

        public double MinX { get; private set; }
        public double MinY { get; private set; }
        public double MaxX { get; private set; }
        public double MaxY { get; private set; }
        public double CellSizeX { get; private set; }
        public double CellSizeY { get; private set; }
        public int CellCountX { get; private set; }
        public int CellCountY { get; private set; }

        public IEnumerable<double> GetVerticesX()
        {
            return Enumerable.Range(0, CellCountX + 1).Select(i => MinX + i * CellSizeX);
        }

        public IEnumerable<double> GetVerticesY()
        {
            return Enumerable.Range(0, CellCountY + 1).Select(j => MinY + j * CellSizeY);
        }

        public double[] GetCenter()
        {
            return new[] { (MinX + MaxX) / 2, (MinY + MaxY) / 2 };
        }

        public double[] GetCellCenter(int cellIndex)
        {
            return new[] { MinX + (cellIndex % CellCountX + 0.5) * CellSizeX, MinY + (cellIndex / CellCountX + 0.5) * CellSizeY };
        }

        public double GetMinVertexX(int cellIndex)
        {
            return MinX + cellIndex % CellCountX * CellSizeX;
        }

        public double GetMinVertexY(int cellIndex)
        {
            return MinY + cellIndex / CellCountX * CellSizeY;
        }

        public double GetMaxVertexX(int cellIndex)
        {
            return GetMinVertexX(cellIndex) + CellSizeX;
        }

        public double GetMaxVertexY(int cellIndex)
        {
            return GetMinVertexY(cellIndex) + CellSizeY;
        }

        /// <summary>
        /// The corners of the cell, counterclockwise from the lower left.
        /// </summary>
        public IList<double[]> GetVertices(int cellIndex)
        {
            double minX = GetMinVertexX(cellIndex), minY = GetMinVertexY(cellIndex);
            double maxX = minX + CellSizeX, maxY = minY + CellSizeY;
            return new List<double[]> { new[] { minX, minY }, new[] { maxX, minY }, new[] { maxX, maxY }, new[] { minX, maxY } };
        }

        public PointF[] GetVerticesAsPointFArray(int cellIndex)
        {
            return GetVertices(cellIndex).Select(v => new PointF((float) v[0], (float) v[1])).ToArray();
        }

        /// <summary>
        /// The cell holding the point; null outside the grid.
        /// </summary>
        public int? GetCellIndex(double[] point)
        {
            var ix = (int) Math.Floor((point[0] - MinX) / CellSizeX);
            var iy = (int) Math.Floor((point[1] - MinY) / CellSizeY);
            if (ix < 0 || iy < 0 || ix >= CellCountX || iy >= CellCountY)
            {
                return null;
            }
            return iy * CellCountX + ix;
        }

        /// <summary>
        /// The cells whose centre lies inside the polygon through <paramref name="borderPoints"/>
        /// (the border of another grid), in cell order. When the polygon holds no centre (a border
        /// inside one cell), the cell holding <paramref name="center"/>.
        /// </summary>
        public IEnumerable<int> GetIntersectionCellIndices(IList<double[]> borderPoints, double[] center)
        {
            var xs = borderPoints.Select(p => p[0]).ToArray();
            var ys = borderPoints.Select(p => p[1]).ToArray();
            var fromX = Math.Max(0, (int) Math.Floor((xs.Min() - MinX) / CellSizeX));
            var toX = Math.Min(CellCountX - 1, (int) Math.Floor((xs.Max() - MinX) / CellSizeX));
            var fromY = Math.Max(0, (int) Math.Floor((ys.Min() - MinY) / CellSizeY));
            var toY = Math.Min(CellCountY - 1, (int) Math.Floor((ys.Max() - MinY) / CellSizeY));

            var found = false;
            for (var iy = fromY; iy <= toY; iy++)
            {
                for (var ix = fromX; ix <= toX; ix++)
                {
                    var cellIndex = iy * CellCountX + ix;
                    var cellCenter = GetCellCenter(cellIndex);
                    if (PointInPolygon.IsPointInPolygon(cellCenter[0], cellCenter[1], xs.Length, xs, ys))
                    {
                        found = true;
                        yield return cellIndex;
                    }
                }
            }

            if (!found && center != null)
            {
                var centerCell = GetCellIndex(center);
                if (centerCell != null)
                {
                    yield return centerCell.Value;
                }
            }
        }

        private void Init(double minX, double minY, double cellSizeX, double cellSizeY, int cellCountX, int cellCountY)
        {
            MinX = minX;
            MinY = minY;
            CellSizeX = cellSizeX;
            CellSizeY = cellSizeY;
            CellCountX = cellCountX;
            CellCountY = cellCountY;
            MaxX = minX + cellCountX * cellSizeX;
            MaxY = minY + cellCountY * cellSizeY;
        }
    }
}
