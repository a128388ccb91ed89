// Stand-in for the old NetTopologySuite library (outside code): the older GisSharpBlog namespace of its
// GeometryTransform, handing on to NetTopologySuite.CoordinateSystems.Transformations.GeometryTransform.
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;

namespace GisSharpBlog.NetTopologySuite.CoordinateSystems.Transformations
{
    public static class GeometryTransform
    {
        public static IGeometry TransformGeometry(global::NetTopologySuite.Geometries.GeometryFactory factory, IGeometry geometry, IMathTransform transform)
        {
            return global::NetTopologySuite.CoordinateSystems.Transformations.GeometryTransform.TransformGeometry(factory, geometry, transform);
        }
    }
}
