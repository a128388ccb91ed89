/*
 * Builds a renderable mesh from a regular grid coverage whose X and Y values are treated as cell
 * centres. The constructor places a corner vertex around each centre, row by row along x. Edge,
 * cell and vertex methods then work purely from index arithmetic over that row-major layout.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class RegularRenderableGrid : IRenderableGrid
    {
        private readonly double[] x;
        private readonly double[] y;
        private readonly int sizeX;
        private readonly int sizeY;

        public RegularRenderableGrid(IRegularGridCoverage coverage)
        {
            x = coverage.X.Values.ToArray();
            y = coverage.Y.Values.ToArray();
            // There is one more vertex per axis than there are cells.
            sizeX = coverage.SizeX + 1;
            sizeY = coverage.SizeY + 1;

            // Fewer than two vertices on either axis leaves the mesh empty.
            if (sizeX > 1 && sizeY > 1)
            {
                Vertices = new List<Coordinate>(sizeX * sizeY);
                for (var j = 0; j < sizeY; j++)
                {
                    var yval = GetVertex(y, j);
                    for (var i = 0; i < sizeX; i++)
                    {
                        Vertices.Add(new Coordinate(GetVertex(x, i), yval));
                    }
                }
            }
            else
            {
                Vertices = new List<Coordinate>();
            }
        }

        /// <summary>
        /// Vertex i lies midway between centres i-1 and i, and the two end vertices lie half a
        /// spacing beyond the outer centres. For example, centres {0,10,20} give vertices -5, 5,
        /// 15, 25.
        /// </summary>
        private static double GetVertex(double[] z, int i)
        {
            if (i == 0)
            {
                return z[0] - 0.5*(z[1] - z[0]);
            }
            else if (i == z.Length)
            {
                return z[i - 1] + 0.5*(z[i - 1] - z[i - 2]);
            }
            return z[i] - 0.5*(z[i] - z[i - 1]);
        }

        public IList<Coordinate> Vertices { get; private set; }

        public int NumEdges
        {
            // This adds (sizeX-1)*sizeY horizontal edges to sizeX*(sizeY-1) vertical edges.
            get { return 2*sizeX*sizeY - sizeX - sizeY; }
        }

        public int GetVertexFromIndexForEdge(int edgeIndex)
        {
            // Each vertex row owns 2*sizeX-1 edges: x.Length horizontal edges, then sizeX vertical
            // edges up to the next row. With sizeX=4, edge 5 is the vertical edge in column 2,
            // running from vertex 2 to vertex 6.
            var j = edgeIndex/(2*sizeX - 1);
            var i = edgeIndex - j*(2*sizeX - 1);
            return i < x.Length ? j*sizeX + i : j*sizeX + i - x.Length;
        }

        public int GetVertexToIndexForEdge(int edgeIndex)
        {
            var j = edgeIndex / (2 * sizeX - 1);
            var i = edgeIndex - j * (2 * sizeX - 1);
            return i < x.Length ? j*sizeX + i + 1 : (j + 1)*sizeX + i - x.Length;
        }

        public bool IsEdgeBlocked(int edgeIndex)
        {
            return false;
        }

        public int NumCells
        {
            get { return x.Length*y.Length; }
        }

        public Coordinate GetCellCenter(int cellIndex)
        {
            var j = cellIndex / x.Length;
            var i = cellIndex - j*x.Length;
            return new Coordinate(x[i], y[j]);
        }

        public IList<int> GetCellIndicesForVertex(int vertexIndex)
        {
            // Cell (i,j) has index j*x.Length+i, so subtracting j from a vertex index gives the
            // cell above and right of it. The other offsets give up to three more neighbouring
            // cells.
            var j = vertexIndex / sizeX;
            var i = vertexIndex - j*sizeX;
            var cellIndices = new List<int>();
            if (j > 0)
            {
                if (i > 0)
                {
                    cellIndices.Add(vertexIndex - sizeX - j);
                }
                if (i < sizeX - 1)
                {
                    cellIndices.Add(vertexIndex - sizeX - j + 1);
                }
            }
            if (j < sizeY - 1)
            {
                if (i < x.Length)
                {
                    cellIndices.Add(vertexIndex - j);
                }
                if (i > 0)
                {
                    cellIndices.Add(vertexIndex - j - 1);
                }
            }
            return cellIndices;
        }

        public IList<int> GetVertexIndicesForCell(int cellIndex)
        {
            // Adding j maps the cell to its lower-left vertex. The list then goes right, up, and
            // back left.
            var j = cellIndex / x.Length;
            return new[]
                       {
                           cellIndex + j, cellIndex + j + 1, cellIndex + j + sizeX + 1, cellIndex + j + sizeX
                       };
        }
    }
}
