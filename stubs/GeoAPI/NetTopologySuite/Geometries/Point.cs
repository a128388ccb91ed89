// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.Point, with the
// members the program calls.
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// A single location. A point made from a null coordinate is empty: it has no coordinates and
    /// its X, Y and Z are NaN.
    /// </summary>
    public class Point : Geometry, IPoint
    {
        private readonly Coordinate coordinate;

        public Point(double x, double y) : this(new Coordinate(x, y))
        {
        }

        /// <summary>
        /// The point keeps the given coordinate object itself.
        /// </summary>
        public Point(Coordinate coordinate)
        {
            this.coordinate = coordinate;
        }

        public override Coordinate Coordinate
        {
            get { return coordinate; }
        }

        public override Coordinate[] Coordinates
        {
            get { return coordinate == null ? new Coordinate[0] : new[] {coordinate}; }
        }

        public double X
        {
            get { return coordinate == null ? double.NaN : coordinate.X; }
            set { coordinate.X = value; }
        }

        public double Y
        {
            get { return coordinate == null ? double.NaN : coordinate.Y; }
            set { coordinate.Y = value; }
        }

        public double Z
        {
            get { return coordinate == null ? double.NaN : coordinate.Z; }
            set { coordinate.Z = value; }
        }

        public override object Clone()
        {
            return new Point(coordinate == null ? null : new Coordinate(coordinate));
        }
    }
}
