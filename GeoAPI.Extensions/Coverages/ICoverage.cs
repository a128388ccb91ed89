namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A function over a spatial domain.
    /// </summary>
    public interface ICoverage
    {
    }
}
