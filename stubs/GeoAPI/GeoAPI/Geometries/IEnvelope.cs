// Stand-in for the GeoAPI library (outside code): GeoAPI.Geometries.IEnvelope, with the members the program calls.
namespace GeoAPI.Geometries
{
    /// <summary>
    /// A rectangle with sides parallel to the axes; <see cref="Envelope"/> is the implementation.
    /// </summary>
    public interface IEnvelope
    {
        double MinX { get; }

        double MaxX { get; }

        double MinY { get; }

        double MaxY { get; }

        /// <summary>
        /// True for the empty envelope, which holds no point.
        /// </summary>
        bool IsNull { get; }

        /// <summary>
        /// True when the two rectangles share at least one point (touching edges count).
        /// </summary>
        bool Intersects(IEnvelope other);
    }
}
