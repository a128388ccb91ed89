// Stand-in for the old NetTopologySuite library (outside code): converts the geometries written here to and
// from the served NetTopologySuite 2.x package, which does the geometric work.
extern alias NTS;
using System;
using System.Linq;
using GeoAPI.Geometries;
using Nts = NTS::NetTopologySuite.Geometries;

namespace NetTopologySuite.Geometries
{
    internal static class NtsConverter
    {
        private static readonly Nts.GeometryFactory factory = new Nts.GeometryFactory();

        public static Nts.Coordinate ToNts(Coordinate coordinate)
        {
            return new Nts.CoordinateZ(coordinate.X, coordinate.Y, coordinate.Z);
        }

        public static Nts.Coordinate[] ToNts(Coordinate[] coordinates)
        {
            return coordinates.Select(ToNts).ToArray();
        }

        public static Nts.Geometry ToNts(IGeometry geometry)
        {
            if (geometry is IPoint)
            {
                var coordinate = geometry.Coordinate;
                return coordinate == null ? factory.CreatePoint() : factory.CreatePoint(ToNts(coordinate));
            }
            if (geometry is ILinearRing)
            {
                return ToNtsRing((ILinearRing) geometry);
            }
            if (geometry is ILineString)
            {
                return factory.CreateLineString(ToNts(geometry.Coordinates));
            }
            if (geometry is IPolygon)
            {
                var polygon = (IPolygon) geometry;
                var holes = polygon.Holes ?? new ILinearRing[0];
                return factory.CreatePolygon(ToNtsRing(polygon.Shell), holes.Select(ToNtsRing).ToArray());
            }
            if (geometry is IMultiPolygon)
            {
                return factory.CreateMultiPolygon(((IMultiPolygon) geometry).Geometries.Select(g => (Nts.Polygon) ToNts(g)).ToArray());
            }
            if (geometry is IMultiLineString)
            {
                return factory.CreateMultiLineString(((IMultiLineString) geometry).Geometries.Select(g => (Nts.LineString) ToNts(g)).ToArray());
            }
            if (geometry is IGeometryCollection)
            {
                return factory.CreateGeometryCollection(((IGeometryCollection) geometry).Geometries.Select(ToNts).ToArray());
            }
            throw new NotSupportedException("Geometry type not supported: " + geometry.GetType());
        }

        public static Point ToPoint(Nts.Point point)
        {
            return point.IsEmpty ? new Point(null) : new Point(point.X, point.Y);
        }

        /// <summary>
        /// A ring whose last point differs from its first is closed by repeating the first point.
        /// </summary>
        private static Nts.LinearRing ToNtsRing(ILinearRing ring)
        {
            var coordinates = ring.Coordinates;
            // The library's own linear ring throws on a coordinate list whose first and last
            // points differ, so such a ring is closed here before it is handed to the NTS factory.
            if (coordinates.Length > 0 && !coordinates[0].Equals(coordinates[coordinates.Length - 1]))
            {
                coordinates = coordinates.Concat(new[] {coordinates[0]}).ToArray();
            }
            return factory.CreateLinearRing(ToNts(coordinates));
        }
    }
}
