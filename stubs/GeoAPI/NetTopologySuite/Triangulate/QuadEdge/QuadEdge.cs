// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Triangulate.QuadEdge.QuadEdge,
// with the members the program calls.
extern alias NTS;
using NtsQuadEdge = NTS::NetTopologySuite.Triangulate.QuadEdge;

namespace NetTopologySuite.Triangulate.QuadEdge
{
    /// <summary>
    /// A directed edge of a triangulation, from <see cref="Orig"/> to <see cref="Dest"/>.
    /// </summary>
    public class QuadEdge
    {
        private readonly NtsQuadEdge.QuadEdge edge;

        internal QuadEdge(NtsQuadEdge.QuadEdge edge)
        {
            this.edge = edge;
        }

        public Vertex Orig
        {
            get { return new Vertex(edge.Orig); }
        }

        public Vertex Dest
        {
            get { return new Vertex(edge.Dest); }
        }

        /// <summary>
        /// Length of the edge in the plane.
        /// </summary>
        public double Length
        {
            get { return edge.Length; }
        }
    }
}
