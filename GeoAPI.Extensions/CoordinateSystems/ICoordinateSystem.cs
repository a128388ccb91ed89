using System;

namespace GeoAPI.Extensions.CoordinateSystems
{
    /// <summary>
    /// A coordinate system as the program uses it: the GeoAPI system plus whether it is geographic
    /// and the axes of its ellipsoid.
    /// </summary>
    public interface ICoordinateSystem : GeoAPI.CoordinateSystems.ICoordinateSystem, ICloneable
    {
        bool IsGeographic { get; }

        double SemiMajorAxis { get; }

        double SemiMinorAxis { get; }

        double InverseFlattening { get; }
    }
}
