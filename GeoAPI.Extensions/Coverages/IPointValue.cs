using GeoAPI.Extensions.Feature;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A value at a point (a sample); its geometry is the point at X, Y.
    /// </summary>
    public interface IPointValue : IFeature
    {
        double X { get; set; }

        double Y { get; set; }

        double Value { get; set; }
    }
}
