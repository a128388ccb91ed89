// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.MultiLineString, with
// the members the program calls.
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    public class MultiLineString : GeometryCollection, IMultiLineString
    {
        public MultiLineString(ILineString[] lineStrings) : base(lineStrings)
        {
        }

        public override object Clone()
        {
            return new MultiLineString(CloneGeometries().Cast<ILineString>().ToArray());
        }
    }
}
