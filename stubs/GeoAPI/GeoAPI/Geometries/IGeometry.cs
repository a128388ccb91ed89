// Stand-in for the GeoAPI library (outside code): the GeoAPI.Geometries geometry interfaces, with the members the program calls.
using System;

namespace GeoAPI.Geometries
{
    /// <summary>
    /// A geometry in the plane (coordinates may carry a Z value). The relations and the centroid
    /// are computed in two dimensions.
    /// </summary>
    public interface IGeometry : ICloneable
    {
        /// <summary>
        /// The first coordinate, or null for an empty geometry.
        /// </summary>
        Coordinate Coordinate { get; }

        /// <summary>
        /// All vertices in order; the array holds the geometry's own coordinate objects.
        /// </summary>
        Coordinate[] Coordinates { get; }

        /// <summary>
        /// The number of vertices (the length of <see cref="Coordinates"/>).
        /// </summary>
        int NumPoints { get; }

        /// <summary>
        /// The bounding box of the vertices (empty for an empty geometry).
        /// </summary>
        Envelope EnvelopeInternal { get; }

        /// <summary>
        /// The centre of mass of the geometry's highest dimension parts.
        /// </summary>
        IPoint Centroid { get; }

        bool Intersects(IGeometry other);

        /// <summary>
        /// True when no point of <paramref name="other"/> lies outside this geometry and at least
        /// one lies in its interior.
        /// </summary>
        bool Contains(IGeometry other);

        /// <summary>
        /// Well-known text of the geometry.
        /// </summary>
        string AsText();
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }

        double Y { get; set; }

        double Z { get; set; }
    }

    public interface ILineString : IGeometry
    {
        IPoint StartPoint { get; }

        IPoint EndPoint { get; }

        /// <summary>
        /// True when the line has points and ends where it starts.
        /// </summary>
        bool IsClosed { get; }
    }

    public interface ILinearRing : ILineString
    {
    }

    public interface IPolygon : IGeometry
    {
        ILinearRing Shell { get; }

        ILinearRing[] Holes { get; }
    }

    public interface IGeometryCollection : IGeometry
    {
        IGeometry[] Geometries { get; }
    }

    public interface IMultiLineString : IGeometryCollection
    {
    }

    public interface IMultiPolygon : IGeometryCollection
    {
    }
}
