namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A coverage of values along a curve (by the distance along it).
    /// </summary>
    public interface ICurveCoverage : ICoverage
    {
    }
}
