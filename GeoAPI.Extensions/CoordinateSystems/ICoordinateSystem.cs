using System;

namespace GeoAPI.Extensions.CoordinateSystems
{
    /// <summary>
    /// A coordinate system as the program uses it: the GeoAPI system plus whether it is geographic,
    /// the axes of its ellipsoid and its PROJ.4 definition (written into NetCDF files).
    /// </summary>
    public interface ICoordinateSystem : GeoAPI.CoordinateSystems.ICoordinateSystem, ICloneable
    {
        bool IsGeographic { get; }

        /// <summary>
        /// The PROJ.4 parameters of the system.
        /// </summary>
        string PROJ4 { get; }

        double GetSemiMajor();

        double GetSemiMinor();

        double GetInverseFlattening();
    }
}
