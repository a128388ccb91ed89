/*
 * Turns a grid coverage into the vertex, edge and cell lists that the grid renderers draw. Create
 * picks an adaptor by coverage type. The constructor walks every grid point and keeps each one not
 * marked missing as a compact vertex. BuildCellsAndEdges then links neighbours in that index
 * space: it adds an edge to each present neighbour one step along either axis, and a quadrilateral
 * cell wherever all four corners exist. The vertex-to-cells lookup is built on the first
 * GetCellIndicesForVertex call and reused afterwards.
 */
using System;
using System.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    /// <summary>
    /// Description of RenderableGrid.
    /// </summary>
    public class CurvilinearRenderableGrid : IRenderableGrid
    {
        public int NumEdges { get { return edges.Count; } }

        /// <summary>
        /// Returns null for a null coverage and throws ArgumentException for a type with no
        /// adaptor. IDiscreteGridPointCoverage is tested first, so a coverage implementing both
        /// interfaces gets the discrete adaptor.
        /// </summary>
        public static CurvilinearRenderableGrid Create(ICoverage coverage)
        {
            if (coverage == null)
            {
                return null;
            }
            if (coverage is IDiscreteGridPointCoverage)
            {
                return new CurvilinearRenderableGrid(new DiscreteRenderableGridAdaptor((IDiscreteGridPointCoverage)coverage));
            }
            if (coverage is IRegularGridCoverage)
            {
                return new CurvilinearRenderableGrid(new RegularRenderableGridAdaptor((IRegularGridCoverage)coverage));
            }
            throw new ArgumentException(string.Format("Coverage type {0} cannot be converted to renderable grid", coverage.GetType()));
        }

        private IList<int>[] cellLookupByVertex;

        private readonly IList<CurvilinearCell> cells = new List<CurvilinearCell>();
        private readonly IList<CurvilinearEdge> edges = new List<CurvilinearEdge>();
        private readonly IList<Coordinate> vertices = new List<Coordinate>();
        private readonly IList<int> vertexIndices = new List<int>(); //master indices to which nodes belong


        /// <param name="grid"></param>
        private CurvilinearRenderableGrid(ICurvilinearRenderableGridAdaptor grid)
        {
            lock (grid)
            {
                // nextCellIndex is the compact index given to the next kept vertex, which edges
                // and cells use. vertexIndex counts every grid point, whether it is kept or not.
                int nextCellIndex = 0;
                int vertexIndex = 0;
                int[,] indexMap = new int[grid.NumberOfCellsX, grid.NumberOfCellsY];
                for (var j = 0; j < grid.NumberOfCellsX; j++)
                {
                    for (var k = 0; k < grid.NumberOfCellsY; k++)
                    {
                        var x = grid.GetVertexX(j, k);
                        var y = grid.GetVertexY(j, k);
                        vertexIndex++;
                        // A point is missing only when both coordinates are NaN, and it gets -1 in
                        // indexMap. For example, on a 2 by 2 grid with point (0,1) missing, the
                        // flat positions are 0 to 3. The kept positions 0, 2 and 3 become vertices
                        // 0, 1 and 2, and VertexIndices is [0, 2, 3].
                        if (double.IsNaN(x) && double.IsNaN(y))
                        {
                            indexMap[j, k] = -1;
                        }
                        else
                        {
                            vertices.Add(new Coordinate(x, y));
                            vertexIndices.Add(vertexIndex - 1);
                            indexMap[j, k] = nextCellIndex++;
                        }
                    }
                }
                BuildCellsAndEdges(indexMap, grid);
                // Left null so that GetCellIndicesForVertex builds the lookup on first use.
                cellLookupByVertex = null;
            }
        }

        private void BuildCellsAndEdges(int[,] indexMap, ICurvilinearRenderableGridAdaptor grid)
        {
            for (var j = 0; j < grid.NumberOfCellsX; j++)
            {
                for (var k = 0; k < grid.NumberOfCellsY; k++)
                {
                    var x = grid.GetVertexX(j, k);
                    var y = grid.GetVertexY(j, k);
                    // Presence is tested the same way as in the constructor (not both NaN), so
                    // indexMap never yields -1 for a point that passes. A point with only one NaN
                    // coordinate still counts, and any cell centre averaged from it is NaN.
                    var cellexist = !(double.IsNaN(x) && double.IsNaN(y));
                    if (!cellexist)
                    {
                        continue;
                    }
                    // On the last column or row the neighbour reads are skipped and NaN is used
                    // instead, so no index past the grid is read.
                    var xLeftNone = (j == grid.NumberOfCellsX - 1);
                    var yLeftNone = (k == grid.NumberOfCellsY - 1);
                    var xnext = xLeftNone ? double.NaN : grid.GetVertexX(j + 1, k);
                    var ynext = xLeftNone ? double.NaN : grid.GetVertexY(j + 1, k);
                    var xRight = !double.IsNaN(xnext) || !double.IsNaN(ynext);
                    var xup = yLeftNone ? double.NaN : grid.GetVertexX(j, k + 1);
                    var yup = yLeftNone ? double.NaN : grid.GetVertexY(j, k + 1);
                    var xLeft = !double.IsNaN(xup) || !double.IsNaN(yup);

                    var xnextup = !xLeftNone && !yLeftNone ? grid.GetVertexX(j + 1, k + 1) : double.NaN;
                    var ynextup = !xLeftNone && !yLeftNone ? grid.GetVertexY(j + 1, k + 1) : double.NaN;
                    var xExist = !double.IsNaN(xnextup) || !double.IsNaN(ynextup);
                    // Each edge is added only from its lower point, to (j+1,k) or (j,k+1), so no
                    // edge appears twice. A full n by m grid yields (n-1)m + n(m-1) edges, which
                    // is 7 for 3 by 2.
                    if (xRight) { edges.Add(new CurvilinearEdge(indexMap[j, k], indexMap[j + 1, k])); }
                    if (xLeft) { edges.Add(new CurvilinearEdge(indexMap[j, k], indexMap[j, k + 1])); }

                    // A cell needs the right, upper and diagonal neighbours to be present, which
                    // gives (n-1)(m-1) cells for a full grid. Corners are listed as (j,k),
                    // (j+1,k), (j+1,k+1), (j,k+1), and the centre is their plain average: for
                    // example, (0,0), (2,0), (2,2) and (0,2) give (1,1).
                    if (xRight && xLeft && xExist)
                    {
                        var indices = new[] {indexMap[j, k], indexMap[j + 1, k], indexMap[j + 1, k + 1], indexMap[j, k + 1]};

                        var xCelCenter = (x + xnext + xup + xnextup) / 4;
                        var yCelCenter = (y + ynext + yup + ynextup) / 4;
                        cells.Add(new CurvilinearCell(indices, new Coordinate(xCelCenter, yCelCenter)));
                    }
                }
            }
        }

        /// <summary>
        /// All vertex positions coordinates
        /// </summary>
        public IList<Coordinate> Vertices { get { return vertices; } }

        /// <summary>
        /// Holds the position of each kept vertex in the full point grid, computed as j times the Y
        /// count plus k, counting points dropped as missing.
        /// </summary>
        public IList<int> VertexIndices { get { return vertexIndices; } }


        /// <summary>
        /// Edge endpoints are compact indices into Vertices, not positions from VertexIndices.
        /// </summary>
        public int GetVertexFromIndexForEdge(int edgeIndex)
        {
            return edges[edgeIndex].VertexFromIndex;
        }

        public int GetVertexToIndexForEdge(int edgeIndex)
        {
            return edges[edgeIndex].VertexToIndex;
        }

        public bool IsEdgeBlocked(int edgeIndex)
        {
            // not supported
            return false;
        }

        public int NumCells { get { return cells.Count; } }
        public Coordinate GetCellCenter(int cellIndex)
        {
            return cells[cellIndex].CellCenter;
        }

        /// <summary>
        /// vertexIndex is a compact index into Vertices. A vertex that is no cell's corner returns
        /// an empty array.
        /// </summary>
        public IList<int> GetCellIndicesForVertex(int vertexIndex)
        {
            if (cellLookupByVertex == null)
            {
                cellLookupByVertex = BuildCellLookupByVertex();
            }
            return cellLookupByVertex[vertexIndex] ?? new int[0];
        }

        /// <summary>
        /// Each cell index is appended to the lists of its four corners, so every list is in
        /// ascending cell order. Vertices that touch no cell keep a null entry.
        /// </summary>
        private IList<int>[] BuildCellLookupByVertex()
        {
            var ret = new IList<int>[vertices.Count];
            for (var index = 0; index < cells.Count; index++)
            {
                foreach (var v in cells[index].VertexIndices)
                {
                    var list = ret[v];
                    if (list == null)
                    {
                        ret[v] = new List<int> { index };
                    }
                    else
                    {
                        list.Add(index);
                    }
                }
            }
            return ret;
        }

        public IList<int> GetVertexIndicesForCell(int cellIndex)
        {
            return cells[cellIndex].VertexIndices;
        }
    }

    /// <summary>
    /// Holds four compact vertex indices in the order set by BuildCellsAndEdges, plus the averaged
    /// centre. The array passed in is stored as it is.
    /// </summary>
    public class CurvilinearCell
    {
        public readonly int[] VertexIndices;
        public readonly Coordinate CellCenter;

        public CurvilinearCell(int[] vertexIndices, Coordinate center)
        {
            VertexIndices = vertexIndices;
            CellCenter = center;
        }
    }

    /// <summary>
    /// A grid line between two compact vertex indices, running from the lower grid position to the
    /// next one along one axis.
    /// </summary>
    public class CurvilinearEdge
    {
        public readonly int VertexFromIndex;
        public readonly int VertexToIndex;

        public CurvilinearEdge(int from, int to)
        {
            VertexFromIndex = from;
            VertexToIndex = to;
        }
    }
}
