// Stand-in for the GeoAPI library (outside code): the GeoAPI.Coverages namespace. The program imports it but
// calls nothing in it; its coverages are those of GeoAPI.Extensions.Coverages.
namespace GeoAPI.Coverages
{
    /// <summary>
    /// A function over a spatial domain (no members are called).
    /// </summary>
    public interface ICoverage
    {
    }
}
