// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Index.Bintree.Interval, with the
// members the program calls.
namespace NetTopologySuite.Index.Bintree
{
    /// <summary>
    /// A closed range of values. The two bounds may be given in either order.
    /// </summary>
    public class Interval
    {
        public Interval(double min, double max)
        {
            Min = min < max ? min : max;
            Max = min < max ? max : min;
        }

        public double Min { get; private set; }

        public double Max { get; private set; }
    }
}
