// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Triangulate.QuadEdge.QuadEdgeSubdivision,
// with the members the program calls; it reads the subdivision made by the served NetTopologySuite 2.x package.
extern alias NTS;
using System.Collections.Generic;
using System.Linq;
using NtsQuadEdge = NTS::NetTopologySuite.Triangulate.QuadEdge;

namespace NetTopologySuite.Triangulate.QuadEdge
{
    /// <summary>
    /// The edges of a triangulation.
    /// </summary>
    public class QuadEdgeSubdivision
    {
        private readonly NtsQuadEdge.QuadEdgeSubdivision subdivision;

        internal QuadEdgeSubdivision(NtsQuadEdge.QuadEdgeSubdivision subdivision)
        {
            this.subdivision = subdivision;
        }

        /// <summary>
        /// Each edge once, in one of its two directions. The edges that touch the outer frame
        /// around the sites are left out unless <paramref name="includeFrame"/> is set.
        /// </summary>
        public IList<QuadEdge> GetPrimaryEdges(bool includeFrame)
        {
            return subdivision.GetPrimaryEdges(includeFrame).Select(e => new QuadEdge(e)).ToList();
        }
    }
}
