/*
 * Adapts an unstructured grid to the renderable-grid interface that the renderers read. Vertices,
 * edges and cell centres are read straight from the wrapped grid on every call. The vertex-to-cell
 * lookup is built on its first request and then kept.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;

namespace SharpMap.Rendering
{
    /// <summary>
    /// An unstructured grid as the grid renderers draw it.
    /// </summary>
    public class UnstructuredRenderableGrid : IRenderableGrid
    {
        private readonly UnstructuredGrid grid;
        private IList<int>[] cellsByVertex;

        public UnstructuredRenderableGrid(UnstructuredGrid grid)
        {
            // A null grid is replaced by an empty one, so every member still works and every count
            // is zero.
            this.grid = grid ?? new UnstructuredGrid();
        }

        public IList<Coordinate> Vertices
        {
            get { return grid.Vertices; }
        }

        public int NumEdges
        {
            get { return grid.Edges.Count; }
        }

        /// <summary>
        /// No edge is ever reported as blocked.
        /// </summary>
        public bool IsEdgeBlocked(int edgeIndex)
        {
            return false;
        }

        public int NumCells
        {
            get { return grid.Cells.Count; }
        }

        public int GetVertexFromIndexForEdge(int edgeIndex)
        {
            return grid.Edges[edgeIndex].VertexFromIndex;
        }

        public int GetVertexToIndexForEdge(int edgeIndex)
        {
            return grid.Edges[edgeIndex].VertexToIndex;
        }

        public Coordinate GetCellCenter(int cellIndex)
        {
            return grid.Cells[cellIndex].Center;
        }

        public IList<int> GetCellIndicesForVertex(int vertexIndex)
        {
            // The lookup is built once and reused, so it reflects the cells as they were at the
            // first call.
            if (cellsByVertex == null)
            {
                var lookup = new IList<int>[grid.Vertices.Count];
                for (var c = 0; c < grid.Cells.Count; c++)
                {
                    // Each cell index is added to the list of every vertex the cell uses. For
                    // example, cells 0 and 2 sharing vertex 5 give lookup[5] = [0, 2].
                    foreach (var v in grid.Cells[c].VertexIndices)
                    {
                        (lookup[v] ?? (lookup[v] = new List<int>())).Add(c);
                    }
                }
                cellsByVertex = lookup;
            }
            // A vertex used by no cell has no list, so an empty array is returned instead of null.
            return cellsByVertex[vertexIndex] ?? new int[0];
        }

        public IList<int> GetVertexIndicesForCell(int cellIndex)
        {
            // ToList makes a new list on each call, so a caller may change it without touching the
            // grid.
            return grid.Cells[cellIndex].VertexIndices.ToList();
        }
    }
}
