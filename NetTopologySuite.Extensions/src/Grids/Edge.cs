using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// An edge (net link) of an unstructured grid between two vertices, given by their indices in
    /// the grid's vertex list.
    /// </summary>
    public class Edge
    {
        public Edge()
        {
            NetLinkType = 2;
        }

        public Edge(int vertexFromIndex, int vertexToIndex) : this()
        {
            VertexFromIndex = vertexFromIndex;
            VertexToIndex = vertexToIndex;
        }

        public int VertexFromIndex { get; set; }

        public int VertexToIndex { get; set; }

        /// <summary>
        /// The kind of link as a net file stores it (2: a 2D link).
        /// </summary>
        public int NetLinkType { get; set; }

        /// <summary>
        /// The middle of the edge.
        /// </summary>
        public Coordinate GetEdgeCenter(UnstructuredGrid grid)
        {
            var from = grid.Vertices[VertexFromIndex];
            var to = grid.Vertices[VertexToIndex];
            return new Coordinate((from.X + to.X) / 2.0, (from.Y + to.Y) / 2.0);
        }
    }
}
