using GeoAPI.Extensions.CoordinateSystems;

namespace GeoAPI.Extensions.Feature
{
    /// <summary>
    /// A feature made of other features or values (a grid, a point cloud, a region) that holds its
    /// own coordinate system.
    /// </summary>
    public interface IComplexFeature : IFeature
    {
        ICoordinateSystem CoordinateSystem { get; set; }
    }
}
