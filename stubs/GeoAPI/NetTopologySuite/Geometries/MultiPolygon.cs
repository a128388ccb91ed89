// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.MultiPolygon, with
// the members the program calls.
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    public class MultiPolygon : GeometryCollection, IMultiPolygon
    {
        public MultiPolygon(IPolygon[] polygons) : base(polygons)
        {
        }

        public override object Clone()
        {
            return new MultiPolygon(CloneGeometries().Cast<IPolygon>().ToArray());
        }
    }
}
