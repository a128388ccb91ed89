// Stand-in for the GeoAPI library (outside code): a coordinate system read from its well-known text by the
// served ProjNET 2.0 package (in the original library that package implemented ICoordinateSystem itself).
using System;
using ProjNet.CoordinateSystems;

namespace GeoAPI.CoordinateSystems
{
    /// <summary>
    /// A coordinate system parsed from well-known text. Besides the GeoAPI members it tells whether
    /// it is geographic and the axes of its ellipsoid, which the program's own coordinate system
    /// classes report.
    /// </summary>
    public class CoordinateSystem : ICoordinateSystem, ICloneable
    {
        private readonly ProjNet.CoordinateSystems.CoordinateSystem system;

        public CoordinateSystem(string wkt)
        {
            system = new CoordinateSystemFactory().CreateFromWkt(wkt);
        }

        internal ProjNet.CoordinateSystems.CoordinateSystem ProjNetCoordinateSystem
        {
            get { return system; }
        }

        public virtual string Name
        {
            get { return system.Name; }
        }

        public virtual long AuthorityCode
        {
            get { return system.AuthorityCode; }
        }

        public virtual string WKT
        {
            get { return system.WKT; }
        }

        /// <summary>
        /// True for longitude/latitude systems, false for projected ones.
        /// </summary>
        public virtual bool IsGeographic
        {
            get { return system is GeographicCoordinateSystem; }
        }

        public virtual double SemiMajorAxis
        {
            get { return Ellipsoid.SemiMajorAxis; }
        }

        public virtual double SemiMinorAxis
        {
            get { return Ellipsoid.SemiMinorAxis; }
        }

        public virtual double InverseFlattening
        {
            get { return Ellipsoid.InverseFlattening; }
        }

        /// <summary>
        /// A copy that shares the parsed system, which is never changed.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        private Ellipsoid Ellipsoid
        {
            get
            {
                var geographic = system as GeographicCoordinateSystem;
                if (geographic == null && system is ProjectedCoordinateSystem)
                {
                    geographic = ((ProjectedCoordinateSystem) system).GeographicCoordinateSystem;
                }
                if (geographic == null)
                {
                    throw new NotSupportedException("Coordinate system has no ellipsoid: " + Name);
                }
                return geographic.HorizontalDatum.Ellipsoid;
            }
        }
    }
}
