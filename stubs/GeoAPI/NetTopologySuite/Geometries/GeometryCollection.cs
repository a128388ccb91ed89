// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.GeometryCollection,
// with the members the program calls.
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// A group of geometries of any kind.
    /// </summary>
    public class GeometryCollection : Geometry, IGeometryCollection
    {
        private readonly IGeometry[] geometries;

        public GeometryCollection(IGeometry[] geometries)
        {
            this.geometries = geometries ?? new IGeometry[0];
        }

        public IGeometry[] Geometries
        {
            get { return geometries; }
        }

        public override Coordinate[] Coordinates
        {
            get { return geometries.SelectMany(g => g.Coordinates).ToArray(); }
        }

        public override object Clone()
        {
            return new GeometryCollection(CloneGeometries());
        }

        protected IGeometry[] CloneGeometries()
        {
            return geometries.Select(g => (IGeometry) g.Clone()).ToArray();
        }
    }
}
