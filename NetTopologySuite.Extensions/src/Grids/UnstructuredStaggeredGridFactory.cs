using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// Builds the flow links of a staggered grid from the FlowLink array of a map file.
    /// </summary>
    public static class UnstructuredStaggeredGridFactory
    {
        /// <summary>
        /// A flow link per row of <paramref name="flowLinks"/> (from and to cell, 1-based; a
        /// number past the grid's cells is a boundary point outside the grid). Its edge is the edge
        /// of the grid the two cells share, or, at the boundary, the edge of the inner cell nearest
        /// to the link's velocity point <paramref name="velocityPoints"/>[i], which becomes its
        /// location.
        /// </summary>
        public static IList<FlowLink> ConstructFlowLinks(UnstructuredGrid grid, int[,] flowLinks, Coordinate[] velocityPoints)
        {
            var edgesByVertices = new Dictionary<long, Edge>();
            foreach (var edge in grid.Edges)
            {
                edgesByVertices[Key(edge.VertexFromIndex, edge.VertexToIndex)] = edge;
            }

            var result = new List<FlowLink>();
            for (var i = 0; i < flowLinks.GetLength(0); i++)
            {
                var from = flowLinks[i, 0] - 1;
                var to = flowLinks[i, 1] - 1;
                var location = velocityPoints != null && i < velocityPoints.Length ? velocityPoints[i] : null;

                var cellEdges = CellEdges(grid, from).Concat(CellEdges(grid, to))
                                                     .Where(edgesByVertices.ContainsKey)
                                                     .Select(k => edgesByVertices[k]).ToList();
                var shared = IsCell(grid, from) && IsCell(grid, to)
                                 ? CellEdges(grid, from).Intersect(CellEdges(grid, to)).Where(edgesByVertices.ContainsKey).Select(k => edgesByVertices[k]).FirstOrDefault()
                                 : null;
                var edge = shared ?? Nearest(grid, cellEdges, location);

                result.Add(new FlowLink(from, to, edge) {Location = location});
            }
            return result;
        }

        private static bool IsCell(UnstructuredGrid grid, int index)
        {
            return index >= 0 && index < grid.Cells.Count;
        }

        private static IEnumerable<long> CellEdges(UnstructuredGrid grid, int cellIndex)
        {
            if (!IsCell(grid, cellIndex))
            {
                yield break;
            }
            var vertices = grid.Cells[cellIndex].VertexIndices;
            for (var i = 0; i < vertices.Length; i++)
            {
                yield return Key(vertices[i], vertices[(i + 1) % vertices.Length]);
            }
        }

        private static Edge Nearest(UnstructuredGrid grid, IList<Edge> edges, Coordinate location)
        {
            if (edges.Count == 0 || location == null)
            {
                return edges.FirstOrDefault();
            }
            return edges.OrderBy(e => e.GetEdgeCenter(grid).Distance(location)).First();
        }

        private static long Key(int vertex1, int vertex2)
        {
            var low = System.Math.Min(vertex1, vertex2);
            var high = System.Math.Max(vertex1, vertex2);
            return ((long) low << 32) | (uint) high;
        }
    }
}
