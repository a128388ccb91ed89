// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Triangulate.DelaunayTriangulationBuilder,
// with the members the program calls; the triangulation is made by the served NetTopologySuite 2.x package.
extern alias NTS;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.QuadEdge;
using NtsTriangulate = NTS::NetTopologySuite.Triangulate;

namespace NetTopologySuite.Triangulate
{
    /// <summary>
    /// Builds the Delaunay triangulation of a set of sites. Repeated sites (same X and Y) are
    /// taken once; each vertex keeps the Z value of its site.
    /// </summary>
    public class DelaunayTriangulationBuilder
    {
        private readonly NtsTriangulate.DelaunayTriangulationBuilder builder = new NtsTriangulate.DelaunayTriangulationBuilder();

        public void SetSites(ICollection<Coordinate> coordinates)
        {
            builder.SetSites(coordinates.Select(NtsConverter.ToNts).ToList());
        }

        public QuadEdgeSubdivision GetSubdivision()
        {
            return new QuadEdgeSubdivision(builder.GetSubdivision());
        }
    }
}
