using System;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;

namespace SharpMap.CoordinateSystems.Transformations
{
    /// <summary>
    /// The distance between two points of a coordinate system: over the ellipsoid's sphere (mean
    /// radius) for longitude/latitude systems, straight for projected ones.
    /// </summary>
    public static class GeodeticDistance
    {
        public static double Distance(ICoordinateSystem coordinateSystem, Coordinate c1, Coordinate c2)
        {
            if (coordinateSystem == null || !coordinateSystem.IsGeographic)
            {
                return c1.Distance(c2);
            }

            var radius = (2 * coordinateSystem.GetSemiMajor() + coordinateSystem.GetSemiMinor()) / 3;
            var lat1 = ToRadians(c1.Y);
            var lat2 = ToRadians(c2.Y);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(c2.X - c1.X);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * radius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
