// Stand-in for the GeoAPI library (outside code): GeoAPI.Geometries.Coordinate, with the members the program calls.
using System;

namespace GeoAPI.Geometries
{
    /// <summary>
    /// A location in the plane with an optional height (Z is NaN when not set). Two coordinates are
    /// equal when X and Y are equal; Z takes no part in equality or the hash code.
    /// </summary>
    public class Coordinate
    {
        public Coordinate() : this(0.0, 0.0, double.NaN)
        {
        }

        public Coordinate(double x, double y) : this(x, y, double.NaN)
        {
        }

        public Coordinate(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Coordinate(Coordinate c) : this(c.X, c.Y, c.Z)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// Distance in the plane to <paramref name="c"/>.
        /// </summary>
        public double Distance(Coordinate c)
        {
            var dx = X - c.X;
            var dy = Y - c.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Coordinate;
            return other != null && X == other.X && Y == other.Y;
        }

        public override int GetHashCode()
        {
            return (X.GetHashCode() * 397) ^ Y.GetHashCode();
        }
    }
}
