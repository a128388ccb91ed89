// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.LinearRing, with the
// members the program calls.
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// A closed line that bounds a polygon. A ring given without its closing point is closed when
    /// the geometric operations read it.
    /// </summary>
    public class LinearRing : LineString, ILinearRing
    {
        public LinearRing(Coordinate[] points) : base(points)
        {
        }

        public override object Clone()
        {
            return new LinearRing(CloneCoordinates(Coordinates));
        }
    }
}
