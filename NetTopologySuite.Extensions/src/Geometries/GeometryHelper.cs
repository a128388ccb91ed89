using System;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace NetTopologySuite.Extensions.Geometries
{
    /// <summary>
    /// Plain geometric helpers.
    /// </summary>
    public static class GeometryHelper
    {
        /// <summary>
        /// Distance in the plane between (x1, y1) and (x2, y2).
        /// </summary>
        public static double Distance(double x1, double y1, double x2, double y2)
        {
            var dx = x2 - x1;
            var dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The envelope as a polygon, counterclockwise from its lower left corner.
        /// </summary>
        public static IPolygon ToPolygon(Envelope envelope)
        {
            return new Polygon(new LinearRing(new[]
                {
                    new Coordinate(envelope.MinX, envelope.MinY), new Coordinate(envelope.MaxX, envelope.MinY),
                    new Coordinate(envelope.MaxX, envelope.MaxY), new Coordinate(envelope.MinX, envelope.MaxY),
                    new Coordinate(envelope.MinX, envelope.MinY)
                }));
        }
    }
}
