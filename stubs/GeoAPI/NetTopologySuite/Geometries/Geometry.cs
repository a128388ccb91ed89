// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.Geometry, with the
// members the program calls; relations, centroid and text are computed by the served NetTopologySuite 2.x package.
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// Base of the geometries. Two geometries are equal when they are of the same kind and have the
    /// same vertices in the same order (compared in X and Y).
    /// </summary>
    public abstract class Geometry : IGeometry
    {
        public virtual Coordinate Coordinate
        {
            get
            {
                var coordinates = Coordinates;
                return coordinates.Length > 0 ? coordinates[0] : null;
            }
        }

        public abstract Coordinate[] Coordinates { get; }

        public int NumPoints
        {
            get { return Coordinates.Length; }
        }

        public Envelope EnvelopeInternal
        {
            get
            {
                var envelope = new Envelope();
                foreach (var coordinate in Coordinates)
                {
                    envelope.ExpandToInclude(coordinate);
                }
                return envelope;
            }
        }

        public IPoint Centroid
        {
            get { return NtsConverter.ToPoint(NtsConverter.ToNts(this).Centroid); }
        }

        public bool Intersects(IGeometry other)
        {
            return NtsConverter.ToNts(this).Intersects(NtsConverter.ToNts(other));
        }

        public bool Contains(IGeometry other)
        {
            return NtsConverter.ToNts(this).Contains(NtsConverter.ToNts(other));
        }

        public string AsText()
        {
            return NtsConverter.ToNts(this).AsText();
        }

        /// <summary>
        /// A deep copy: the copy has its own coordinate objects.
        /// </summary>
        public abstract object Clone();

        public override bool Equals(object obj)
        {
            var other = obj as IGeometry;
            if (other == null)
            {
                return false;
            }
            return ReferenceEquals(this, other) || NtsConverter.ToNts(this).EqualsExact(NtsConverter.ToNts(other));
        }

        public override int GetHashCode()
        {
            return Coordinates.Aggregate(17, (hash, c) => hash * 31 + c.GetHashCode());
        }

        protected static Coordinate[] CloneCoordinates(Coordinate[] coordinates)
        {
            return coordinates.Select(c => new Coordinate(c)).ToArray();
        }
    }
}
