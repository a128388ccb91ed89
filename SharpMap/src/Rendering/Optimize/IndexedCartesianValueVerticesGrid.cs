using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Geometries;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// Class that can be used to render big Regular Grid Coverage as a SharpMap geometry.
    /// Instead of colourizing each cell in a Regular Grid Coverage separately, 
    /// this class only colourizes cells where neighbour cells have a different colour. 
    /// </summary>
    internal class IndexedCartesianValueVerticesGrid: IIndexedValueGrid
    {
        /// <summary>
        /// Centre of the first cell in this view; GetSubSet works on cell centres, so a cell
        /// belongs to an extent only when its centre lies inside it.
        /// </summary>
        private readonly double cellMinX;
        private readonly double cellMinY;
        protected readonly ITheme Theme;

        public IndexedCartesianValueVerticesGrid(IRegularGridCoverage regularGridCoverage, IList<double> values, ITheme theme)
        {
            // A full-coverage view starts at the first cell of the underlying grid; subsets set a
            // non-zero offset.
            CellIndexOffSet = 0;
            CellIndexCountX = regularGridCoverage.SizeX;
            CellIndexCountY = regularGridCoverage.SizeY;

            ValueVerticesGrid = new CartesianValueVerticesGrid(regularGridCoverage, values, theme);

            Theme = theme;
            CellSizeX = ValueVerticesGrid.CellSizeX;
            CellSizeY = ValueVerticesGrid.CellSizeY;

            MinX = ValueVerticesGrid.MinX;
            MinY = ValueVerticesGrid.MinY;
            MaxX = ValueVerticesGrid.MaxX;
            MaxY = ValueVerticesGrid.MaxY;
            // Example: MinX 100 and CellSizeX 10 give a first cell centre at 105.
            cellMinX = MinX + 0.5 * CellSizeX;
            cellMinY = MinY + 0.5 * CellSizeY;
        }

        /// <summary>
        /// Copies the view window (offset and counts) over the same underlying grid and theme; the
        /// values are shared, not copied.
        /// </summary>
        protected IndexedCartesianValueVerticesGrid(IndexedCartesianValueVerticesGrid grid) : this(grid.CellIndexOffSet, grid.CellIndexCountX, grid.CellIndexCountY, grid.ValueVerticesGrid, grid.Theme)
        {
        }

        private IndexedCartesianValueVerticesGrid(int cellIndexOffSet, int cellIndexCountX, int cellIndexCountY, CartesianValueVerticesGrid cartesianValueVerticesGrid, ITheme theme)
        {
            CellIndexOffSet = cellIndexOffSet;
            CellIndexCountX = cellIndexCountX;
            CellIndexCountY = cellIndexCountY;

            ValueVerticesGrid = cartesianValueVerticesGrid;

            Theme = theme;
            CellSizeX = ValueVerticesGrid.CellSizeX;
            CellSizeY = ValueVerticesGrid.CellSizeY;

            // The offset is a flat row-major index into the underlying grid, so column and row
            // come from modulo and division by its CellCountX. Example: offset 23 with CellCountX
            // 10 is column 3, row 2.
            var indexX = CellIndexOffSet % ValueVerticesGrid.CellCountX;
            var indexY = CellIndexOffSet / ValueVerticesGrid.CellCountX;

            // The view's bounds are taken from its first cell and its cell counts, not from the
            // coverage, so a subset covers exactly its own cells.
            MinX = ValueVerticesGrid.MinX + indexX * CellSizeX;
            MinY = ValueVerticesGrid.MinY + indexY * CellSizeY;
            MaxX = MinX + CellIndexCountX * CellSizeX;
            MaxY = MinY + CellIndexCountY * CellSizeY;
            cellMinX = MinX + 0.5 * CellSizeX;
            cellMinY = MinY + 0.5 * CellSizeY;
        }

        public int CellIndexOffSet { get; private set; }
        public int CellIndexCountX { get; private set; }
        public int CellIndexCountY { get; private set; }
        public double MinX { get; private set; }
        public double MinY { get; private set; }
        public double MaxX { get; private set; }
        public double MaxY { get; private set; }
        public double CellSizeX { get; private set; }
        public double CellSizeY { get; private set; }
        public CartesianValueVerticesGrid ValueVerticesGrid { get; private set; }

        /// <summary>
        /// The cell index is mapped from the view index to an underlying index, like GetValue.
        /// </summary>
        public virtual IList<double[]> GetVertices(int cellIndex)
        {
            return ValueVerticesGrid.GetVertices(GetCartesianValueVerticesGridIndex(cellIndex));
        }

        public virtual int GetCellCount()
        {
            return CellIndexCountX * CellIndexCountY;
        }

        /// <summary>
        /// cellIndex is row-major within this view: 0 to CellIndexCountX * CellIndexCountY - 1.
        /// </summary>
        public virtual double GetValue(int cellIndex)
        {
            return ValueVerticesGrid.GetValue(GetCartesianValueVerticesGridIndex(cellIndex));
        }

        public virtual IEnumerable<PointF> GetVerticesPoints(int cellIndex)
        {
            return GetVertices(cellIndex).Select(vertex => new PointF((float)vertex[0], (float)vertex[1]));
        }

        public virtual Color GetFillColor(int cellIndex)
        {
            // NaN marks a missing value and is drawn transparent, which the renderers then skip.
            if (double.IsNaN(GetValue(cellIndex)))
            {
                return Color.Transparent;
            }
            return Theme.GetFillColor(GetValue(cellIndex));
        }

        /// <summary>
        /// Create a new IndexedValueVerticesGrid based on subset of this IndexedVerticesGrid.
        /// By extent. This function can be used to speed up rendering during zooming and panning on a map.
        /// But first the underlying coverage must be cashed in a temporary storage. Because the subset grid 
        /// can bee replaced by a full grid when panning back to a full extent and we want to keep the coverage values.
        /// </summary>
        /// <param name="envelope">envelope that describes the extent of the grid</param>
        /// <returns>new IndexedVerticesGrid with coverage values that can be rendered. Returns null if subset is empty.</returns>
        public IndexedCartesianValueVerticesGrid GetSubSet(Envelope envelope)
        {
            // Returns null when the envelope is null or lies entirely outside this view's bounds.
            if (envelope.IsNull || envelope.MaxX < MinX || envelope.MaxY < MinY || envelope.MinX > MaxX ||
                envelope.MinY > MaxY)
            {
                return null;
            }

            // set index of the first (lowest) x cell in the extent 
            var indexMinX = System.Convert.ToInt32(System.Math.Ceiling((envelope.MinX - cellMinX) / CellSizeX));
            if (indexMinX >= CellIndexCountX)
            {
                return null;
            }
            // An envelope starting left of the view is clamped to column 0.
            if (indexMinX < 0)
            {
                indexMinX = 0;
            }
            // After clamping, the first centre can still lie right of the envelope when the
            // envelope is narrower than a cell and falls between two centres.
            if (GetCellX(indexMinX, 0) > envelope.MaxX)
            {
                return null;
            }

            // set index of the first (lowest) y cell in the extent 
            var indexMinY = System.Convert.ToInt32(System.Math.Ceiling((envelope.MinY - cellMinY) / CellSizeY));
            if (indexMinY >= CellIndexCountY)
            {
                return null;
            }
            if (indexMinY < 0)
            {
                indexMinY = 0;
            }
            if (GetCellY(0, indexMinY) > envelope.MaxY)
            {
                return null;
            }

            // set index of the last (highest) x cell in the extent 
            var indexMaxX = System.Convert.ToInt32(System.Math.Floor((envelope.MaxX - cellMinX) / CellSizeX));
            if (indexMaxX >= CellIndexCountX)
            {
                indexMaxX = CellIndexCountX - 1;
            }
            if (GetCellX(indexMaxX, 0) < envelope.MinX)
            {
                return null;
            }

            // set index of the last (highest) y cell in the extent 
            var indexMaxY = System.Convert.ToInt32(System.Math.Floor((envelope.MaxY - cellMinY) / CellSizeY));
            if (indexMaxY >= CellIndexCountY)
            {
                indexMaxY = CellIndexCountY - 1;
            }
            if (GetCellY(0, indexMaxY) < envelope.MinY)
            {
                return null;
            }

            // Both ends can pass their own checks yet cross when no centre lies inside the
            // envelope.
            if (indexMinX > indexMaxX || indexMinY > indexMaxY)
            {
                return null;
            }

            // The new offset is relative to the underlying grid, so a subset of a subset still
            // uses the full grid's row width.
            var newCellIndexOffSet = CellIndexOffSet + indexMinX + indexMinY * ValueVerticesGrid.CellCountX;
            var newCellIndexCountX = indexMaxX - indexMinX + 1;
            var newCellIndexCountY = indexMaxY - indexMinY + 1;

            return new IndexedCartesianValueVerticesGrid(newCellIndexOffSet, newCellIndexCountX, newCellIndexCountY, ValueVerticesGrid, Theme); 

        }

        /// <summary>
        /// indexY is unused; only the column decides the x of a cell centre.
        /// </summary>
        private double GetCellX(int indexX, int indexY)
        {
            return cellMinX + indexX * CellSizeX;
        }

        /// <summary>
        /// indexX is unused; only the row decides the y of a cell centre.
        /// </summary>
        private double GetCellY(int indexX, int indexY)
        {
            return cellMinY + indexY * CellSizeY;
        }

        private double GetCellX(int cellIndex)
        {
            return GetCellX(GetIndexX(cellIndex), 0);
        }

        private double GetCellY(int cellIndex)
        {
            return GetCellY(0, GetIndexY(cellIndex));
        }

        private int GetIndexX(int cellIndex)
        {
            return cellIndex % CellIndexCountX;
        }

        private int GetIndexY(int cellIndex)
        {
            return cellIndex / CellIndexCountX;
        }

        /// <summary>
        /// Maps a row-major index within this view to the row-major index in the underlying grid.
        /// </summary>
        private int GetCartesianValueVerticesGridIndex(int cellIndex)
        {
            return CellIndexOffSet + GetIndexX(cellIndex) + GetIndexY(cellIndex) * ValueVerticesGrid.CellCountX;
        }
    }


}
