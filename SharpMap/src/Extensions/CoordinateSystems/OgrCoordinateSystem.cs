/*
 * Wraps a coordinate system built from well-known text and keeps a PROJ.4 string beside it. The
 * ellipsoid getters return the base class's axis and flattening values. Equality and hashing
 * depend only on the WKT text.
 */
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.Extensions.CoordinateSystems
{
    /// <summary>
    /// A coordinate system read from its well-known text, with its PROJ.4 definition.
    /// </summary>
    public class OgrCoordinateSystem : GeoAPI.CoordinateSystems.CoordinateSystem, ICoordinateSystem
    {
        public OgrCoordinateSystem(string wkt, string proj4) : base(wkt)
        {
            // Stored as given; it is not checked against the WKT.
            PROJ4 = proj4;
        }

        public virtual string PROJ4 { get; private set; }

        public virtual double GetSemiMajor()
        {
            return SemiMajorAxis;
        }

        public virtual double GetSemiMinor()
        {
            return SemiMinorAxis;
        }

        public virtual double GetInverseFlattening()
        {
            return InverseFlattening;
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GeoAPI.CoordinateSystems.ICoordinateSystem;
            // Equal to any ICoordinateSystem whose WKT is the very same string, even one of
            // another class. A difference only in spacing or parameter order makes two systems
            // unequal.
            return other != null && other.WKT == WKT;
        }

        public override int GetHashCode()
        {
            // Hashing uses the same WKT string as Equals, so equal systems hash alike.
            return WKT.GetHashCode();
        }
    }
}
