// Stand-in for the old NetTopologySuite library (outside code): the older GisSharpBlog namespace of its Point,
// the same type as NetTopologySuite.Geometries.Point.
namespace GisSharpBlog.NetTopologySuite.Geometries
{
    public class Point : global::NetTopologySuite.Geometries.Point
    {
        public Point(double x, double y) : base(x, y)
        {
        }
    }
}
