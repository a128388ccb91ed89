using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// Builds unstructured grids from the arrays of a net file. Vertex numbers in link and cell
    /// arrays are 1-based, as the file stores them; numbers below 1 fill up rows of cells with
    /// fewer corners and are skipped.
    /// </summary>
    public static class UnstructuredGridFactory
    {
        /// <summary>
        /// Fills <paramref name="grid"/> (a new grid when null) with the vertices, an edge per row
        /// of <paramref name="links"/> (from and to vertex) and, when given, a cell per row of
        /// <paramref name="cells"/>; returns the grid.
        /// </summary>
        public static UnstructuredGrid CreateFromVertexAndEdgeList(IList<Coordinate> vertices, int[,] links, int[,] cells, UnstructuredGrid grid = null)
        {
            grid = grid ?? new UnstructuredGrid();
            grid.Vertices = vertices.ToList();

            var edges = new List<Edge>();
            if (links != null)
            {
                for (var i = 0; i < links.GetLength(0); i++)
                {
                    edges.Add(new Edge(links[i, 0] - 1, links[i, 1] - 1));
                }
            }
            grid.Edges = edges;

            grid.Cells = cells != null ? ConstructCells(cells, grid) : new List<Cell>();
            return grid;
        }

        /// <summary>
        /// A cell per row of <paramref name="cells"/>, its centre the mean of its corners.
        /// </summary>
        public static IList<Cell> ConstructCells(int[,] cells, UnstructuredGrid grid)
        {
            var result = new List<Cell>();
            for (var i = 0; i < cells.GetLength(0); i++)
            {
                var vertexIndices = new List<int>();
                for (var j = 0; j < cells.GetLength(1); j++)
                {
                    if (cells[i, j] > 0)
                    {
                        vertexIndices.Add(cells[i, j] - 1);
                    }
                }
                var cell = new Cell(vertexIndices.ToArray());
                if (vertexIndices.Count > 0)
                {
                    cell.CenterX = vertexIndices.Average(v => grid.Vertices[v].X);
                    cell.CenterY = vertexIndices.Average(v => grid.Vertices[v].Y);
                }
                result.Add(cell);
            }
            return result;
        }
    }
}
