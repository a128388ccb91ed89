// Stand-in for the GeoAPI library (outside code): GeoAPI.Geometries.Envelope, with the members the program calls.
using System;

namespace GeoAPI.Geometries
{
    /// <summary>
    /// A rectangle with sides parallel to the axes. A new envelope made without bounds is empty
    /// (<see cref="IsNull"/>) until a point or another envelope is added to it.
    /// </summary>
    public class Envelope : IEnvelope
    {
        private double minX;
        private double maxX;
        private double minY;
        private double maxY;

        public Envelope()
        {
            SetToNull();
        }

        /// <summary>
        /// The envelope of the two X values and the two Y values, in any order.
        /// </summary>
        public Envelope(double x1, double x2, double y1, double y2)
        {
            minX = Math.Min(x1, x2);
            maxX = Math.Max(x1, x2);
            minY = Math.Min(y1, y2);
            maxY = Math.Max(y1, y2);
        }

        public double MinX { get { return minX; } }

        public double MaxX { get { return maxX; } }

        public double MinY { get { return minY; } }

        public double MaxY { get { return maxY; } }

        public bool IsNull { get { return maxX < minX; } }

        public void SetToNull()
        {
            minX = 0;
            maxX = -1;
            minY = 0;
            maxY = -1;
        }

        public void ExpandToInclude(double x, double y)
        {
            if (IsNull)
            {
                minX = maxX = x;
                minY = maxY = y;
                return;
            }
            minX = Math.Min(minX, x);
            maxX = Math.Max(maxX, x);
            minY = Math.Min(minY, y);
            maxY = Math.Max(maxY, y);
        }

        public void ExpandToInclude(Coordinate p)
        {
            ExpandToInclude(p.X, p.Y);
        }

        public void ExpandToInclude(Envelope other)
        {
            if (other.IsNull)
            {
                return;
            }
            ExpandToInclude(other.minX, other.minY);
            ExpandToInclude(other.maxX, other.maxY);
        }

        /// <summary>
        /// Widens the envelope by <paramref name="deltaX"/> on the left and right and by
        /// <paramref name="deltaY"/> at the top and bottom; negative values shrink it, and it
        /// becomes empty when it shrinks past zero size. An empty envelope stays empty.
        /// </summary>
        public void ExpandBy(double deltaX, double deltaY)
        {
            if (IsNull)
            {
                return;
            }
            minX -= deltaX;
            maxX += deltaX;
            minY -= deltaY;
            maxY += deltaY;
            if (minX > maxX || minY > maxY)
            {
                SetToNull();
            }
        }

        public bool Contains(double x, double y)
        {
            return !IsNull && x >= minX && x <= maxX && y >= minY && y <= maxY;
        }

        /// <summary>
        /// True when the point lies inside the envelope or on its boundary.
        /// </summary>
        public bool Contains(Coordinate p)
        {
            return Contains(p.X, p.Y);
        }

        public bool Intersects(Envelope other)
        {
            return Intersects((IEnvelope) other);
        }

        public bool Intersects(IEnvelope other)
        {
            if (IsNull || other == null || other.IsNull)
            {
                return false;
            }
            return !(other.MinX > maxX || other.MaxX < minX || other.MinY > maxY || other.MaxY < minY);
        }

        /// <summary>
        /// The common part of the two envelopes, empty when they do not intersect.
        /// </summary>
        public Envelope Intersection(Envelope other)
        {
            if (!Intersects(other))
            {
                return new Envelope();
            }
            return new Envelope(Math.Max(minX, other.minX), Math.Min(maxX, other.maxX),
                                Math.Max(minY, other.minY), Math.Min(maxY, other.maxY));
        }
    }
}
