// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.LineString, with the
// members the program calls.
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// A line through its vertices in order; it keeps the given coordinate array itself.
    /// </summary>
    public class LineString : Geometry, ILineString
    {
        private readonly Coordinate[] points;

        public LineString(Coordinate[] points)
        {
            this.points = points ?? new Coordinate[0];
        }

        public override Coordinate[] Coordinates
        {
            get { return points; }
        }

        /// <summary>
        /// A point on the first vertex, null for an empty line.
        /// </summary>
        public IPoint StartPoint
        {
            get { return points.Length == 0 ? null : new Point(points[0]); }
        }

        /// <summary>
        /// A point on the last vertex, null for an empty line.
        /// </summary>
        public IPoint EndPoint
        {
            get { return points.Length == 0 ? null : new Point(points[points.Length - 1]); }
        }

        public bool IsClosed
        {
            get { return points.Length > 0 && points[0].Equals(points[points.Length - 1]); }
        }

        public override object Clone()
        {
            return new LineString(CloneCoordinates(points));
        }
    }
}
