// Stand-in for the old NetTopologySuite library (outside code):
// NetTopologySuite.CoordinateSystems.Transformations.GeometryTransform, with the members the program calls.
using System;
using System.Linq;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace NetTopologySuite.CoordinateSystems.Transformations
{
    /// <summary>
    /// Transforms geometries from one coordinate system to another.
    /// </summary>
    public static class GeometryTransform
    {
        /// <summary>
        /// A new geometry of the same kind whose vertices are the transformed X and Y of the input;
        /// Z values are kept. A null geometry gives null.
        /// </summary>
        public static IGeometry TransformGeometry(GeometryFactory factory, IGeometry geometry, IMathTransform transform)
        {
            if (geometry == null)
            {
                return null;
            }
            if (geometry is IPoint)
            {
                var coordinate = geometry.Coordinate;
                return factory.CreatePoint(coordinate == null ? null : TransformCoordinates(new[] {coordinate}, transform)[0]);
            }
            if (geometry is ILinearRing)
            {
                return TransformRing((ILinearRing) geometry, factory, transform);
            }
            if (geometry is ILineString)
            {
                return factory.CreateLineString(TransformCoordinates(geometry.Coordinates, transform));
            }
            if (geometry is IPolygon)
            {
                var polygon = (IPolygon) geometry;
                return factory.CreatePolygon(TransformRing(polygon.Shell, factory, transform),
                                             polygon.Holes.Select(h => TransformRing(h, factory, transform)).ToArray());
            }
            if (geometry is IMultiPolygon)
            {
                return factory.CreateMultiPolygon(((IMultiPolygon) geometry).Geometries
                    .Select(g => (IPolygon) TransformGeometry(factory, g, transform)).ToArray());
            }
            if (geometry is IMultiLineString)
            {
                return factory.CreateMultiLineString(((IMultiLineString) geometry).Geometries
                    .Select(g => (ILineString) TransformGeometry(factory, g, transform)).ToArray());
            }
            // A multipoint, being a geometry collection, reaches this branch and comes back as a
            // plain geometry collection, unlike the library's GeometryTransform, which returns a
            // multipoint.
            if (geometry is IGeometryCollection)
            {
                return factory.CreateGeometryCollection(((IGeometryCollection) geometry).Geometries
                    .Select(g => TransformGeometry(factory, g, transform)).ToArray());
            }
            throw new NotSupportedException("Geometry type not supported: " + geometry.GetType());
        }

        private static ILinearRing TransformRing(ILinearRing ring, GeometryFactory factory, IMathTransform transform)
        {
            return factory.CreateLinearRing(TransformCoordinates(ring.Coordinates, transform));
        }

        private static Coordinate[] TransformCoordinates(Coordinate[] coordinates, IMathTransform transform)
        {
            if (coordinates.Length == 0)
            {
                return new Coordinate[0];
            }
            var transformed = transform.TransformList(coordinates.Select(c => new[] {c.X, c.Y}).ToList());
            return coordinates.Select((c, i) => new Coordinate(transformed[i][0], transformed[i][1], c.Z)).ToArray();
        }
    }
}
