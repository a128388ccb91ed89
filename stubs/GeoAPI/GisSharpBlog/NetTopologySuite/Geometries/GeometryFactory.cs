// Stand-in for the old NetTopologySuite library (outside code): the older GisSharpBlog namespace of its
// GeometryFactory, the same type as NetTopologySuite.Geometries.GeometryFactory (its Default included).
namespace GisSharpBlog.NetTopologySuite.Geometries
{
    public class GeometryFactory : global::NetTopologySuite.Geometries.GeometryFactory
    {
    }
}
