namespace NetTopologySuite.Extensions.Features
{
    /// <summary>
    /// A feature at a point (a sample location).
    /// </summary>
    public class PointFeature : Feature
    {
    }
}
