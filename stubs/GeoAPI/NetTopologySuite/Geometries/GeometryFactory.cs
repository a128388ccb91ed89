// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.GeometryFactory, with
// the members the program calls.
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// Builds geometries; <see cref="NetTopologySuite.CoordinateSystems.Transformations.GeometryTransform"/>
    /// rebuilds transformed geometries through it.
    /// </summary>
    public class GeometryFactory
    {
        /// <summary>
        /// This factory holds no precision model or SRID, unlike the library's GeometryFactory,
        /// which passes both to every geometry it creates.
        /// </summary>
        public static readonly GeometryFactory Default = new GeometryFactory();

        public virtual IPoint CreatePoint(Coordinate coordinate)
        {
            return new Point(coordinate);
        }

        public virtual ILineString CreateLineString(Coordinate[] coordinates)
        {
            return new LineString(coordinates);
        }

        public virtual ILinearRing CreateLinearRing(Coordinate[] coordinates)
        {
            return new LinearRing(coordinates);
        }

        public virtual IPolygon CreatePolygon(ILinearRing shell, ILinearRing[] holes)
        {
            return new Polygon(shell, holes);
        }

        public virtual IMultiLineString CreateMultiLineString(ILineString[] lineStrings)
        {
            return new MultiLineString(lineStrings);
        }

        public virtual IMultiPolygon CreateMultiPolygon(IPolygon[] polygons)
        {
            return new MultiPolygon(polygons);
        }

        public virtual IGeometryCollection CreateGeometryCollection(IGeometry[] geometries)
        {
            return new GeometryCollection(geometries);
        }
    }
}
