// Stand-in for the GeoAPI library (outside code): GeoAPI.CoordinateSystems.ICoordinateSystem, with the members
// the program calls.
namespace GeoAPI.CoordinateSystems
{
    /// <summary>
    /// A coordinate system, as described by its well-known text.
    /// </summary>
    public interface ICoordinateSystem
    {
        string Name { get; }

        /// <summary>
        /// The code under which the authority (normally EPSG) registers the system.
        /// </summary>
        long AuthorityCode { get; }

        string WKT { get; }
    }
}
