// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Triangulate.QuadEdge.Vertex,
// with the members the program calls.
extern alias NTS;
using NtsQuadEdge = NTS::NetTopologySuite.Triangulate.QuadEdge;

namespace NetTopologySuite.Triangulate.QuadEdge
{
    /// <summary>
    /// A vertex of a triangulation; Z is the Z value of the site it was made from.
    /// </summary>
    public class Vertex
    {
        private readonly NtsQuadEdge.Vertex vertex;

        internal Vertex(NtsQuadEdge.Vertex vertex)
        {
            this.vertex = vertex;
        }

        public double Z
        {
            get { return vertex.Z; }
        }
    }
}
