/*
 * Draws a grid as fewer, larger rectangles by keeping only chosen columns and rows of an indexed
 * cartesian value grid. Each view cell starts at a chosen column and row and takes its value and
 * colour from that start cell. It stretches up to the cell just before the next chosen column and
 * row, or to the last cell of the grid. View cell indices run row by row: the column position is
 * the index modulo the number of chosen columns, and the row position is the quotient.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SharpMap.Api;

namespace SharpMap.Rendering.Optimize
{
    /// <summary>
    /// Class that can be used to render big Regular Grid Coverage as a SharpMap geometry.
    /// Instead of colourizing each cell in a Regular Grid Coverage separately, 
    /// this class only colourizes cells where neighbour cells have a different colour. 
    /// </summary>
    internal class FilteredIndexedCartesianValueVerticesGrid : IndexedCartesianValueVerticesGrid
    {
        /// <summary>
        /// Chosen column indices, counted from CellIndexOffSet of the base grid; CellIndexY holds
        /// the chosen rows the same way. The spans below assume both are ascending.
        /// </summary>
        public readonly int[] CellIndexX;
        public readonly int[] CellIndexY;


        public FilteredIndexedCartesianValueVerticesGrid(IndexedCartesianValueVerticesGrid grid) : base(grid)
        {
            // Choosing every column and row makes each view cell match exactly one base cell.
            CellIndexX = Enumerable.Range(0, CellIndexCountX).ToArray();
            CellIndexY = Enumerable.Range(0, CellIndexCountY).ToArray();
        }

        public FilteredIndexedCartesianValueVerticesGrid(IndexedCartesianValueVerticesGrid grid, List<int> xIndexList, List<int> yIndexList) : base(grid)
        {
            CellIndexX = xIndexList.ToArray();
            CellIndexY = yIndexList.ToArray();
        }

        public override int GetCellCount()
        {
            return CellIndexX.Length * CellIndexY.Length;
        }

        public override IList<double[]> GetVertices(int cellIndex)
        {
            // The rectangle runs from the lower-left corner of the start cell to the upper-right
            // corner of the end cell.
            var cellIndexMinXMinY = GetCartesianValueGridCellIndexMinXMinY(cellIndex);
            var cellIndexMaxXMaxY = GetCartesianValueGridCellIndexMaxXMaxY(cellIndex);

            var minVertexX = ValueVerticesGrid.GetMinVertexX(cellIndexMinXMinY);
            var minVertexY = ValueVerticesGrid.GetMinVertexY(cellIndexMinXMinY);
            var maxVertexX = ValueVerticesGrid.GetMaxVertexX(cellIndexMaxXMaxY);
            var maxVertexY = ValueVerticesGrid.GetMaxVertexY(cellIndexMaxXMaxY);

            var result = new List<double[]>();
            // Corners are counterclockwise from lower left, so indices 1 and 2 form the right
            // edge, which the merging of neighbours relies on.
            result.Add(new[] { minVertexX, minVertexY });
            result.Add(new[] { maxVertexX, minVertexY });
            result.Add(new[] { maxVertexX, maxVertexY });
            result.Add(new[] { minVertexX, maxVertexY });
            return result;
        }

        public override double GetValue(int cellIndex)
        {
            // Only the start cell is sampled, so the other cells inside a span do not affect the
            // value.
            return ValueVerticesGrid.GetValue(GetCartesianValueGridCellIndex(cellIndex));
        }

        public override IEnumerable<PointF> GetVerticesPoints(int cellIndex)
        {
            return GetVertices(cellIndex).Select(vertex => new PointF((float)vertex[0], (float)vertex[1]));
        }

        public override Color GetFillColor(int cellIndex)
        {
            var value = GetValue(cellIndex);
            if (double.IsNaN(value))
            {
                return Color.Transparent;
            }
            // NaN values return Transparent above, so the theme only receives real numbers.
            return Theme.GetFillColor(value);
        }

        private int GetCartesianValueGridCellIndex(int cellIndex)
        {
            var indexX = GetIndexX(cellIndex);
            var indexY = GetIndexY(cellIndex);
            return CellIndexOffSet + indexX + indexY * ValueVerticesGrid.CellCountX;
        }

        private int GetCartesianValueGridCellIndexMinXMinY(int cellIndex)
        {
            return GetCartesianValueGridCellIndex(cellIndex);
        }

        private int GetCartesianValueGridCellIndexMaxXMaxY(int cellIndex)
        {
            int indexX;
            // Here indexY briefly holds the column position. Example: CellIndexX [0, 3, 7] with
            // CellIndexCountX 10 gives end columns 2, 6 and 9.
            var indexY = cellIndex % CellIndexX.Length;
            if (indexY + 1 == CellIndexX.Length) // upper right is last index so use last cartesian grid x cell
            {
                indexX = CellIndexCountX - 1;
            }
            else // use upper right index -1 in cartesian coordinates
            {
                indexX = CellIndexX[indexY + 1] - 1;
            }
            // Now the row position; a row ends before the next chosen row, or at CellIndexCountY -
            // 1.
            indexY = cellIndex / CellIndexX.Length;
            int indexYc;
            if (indexY + 1 == CellIndexY.Length) // upper right is last index so use last cartesian grid y cell
            {
                indexYc = CellIndexCountY - 1;
            }
            else // use upper right index -1 in cartesian coordinates
            {
                indexYc = CellIndexY[indexY + 1] - 1;
            }

            return CellIndexOffSet + indexX + indexYc * ValueVerticesGrid.CellCountX;
        }

        private int GetIndexX(int cellIndex)
        {
            return CellIndexX[cellIndex % CellIndexX.Length];
        }

        private int GetIndexY(int cellIndex)
        {
            return CellIndexY[cellIndex / CellIndexX.Length];
        }
    }


}
