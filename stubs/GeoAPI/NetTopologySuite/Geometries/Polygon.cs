// Stand-in for the old NetTopologySuite library (outside code): NetTopologySuite.Geometries.Polygon, with the
// members the program calls.
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    /// <summary>
    /// An area bounded by an outer ring, with optional holes.
    /// </summary>
    public class Polygon : Geometry, IPolygon
    {
        private readonly ILinearRing shell;
        private readonly ILinearRing[] holes;

        public Polygon(ILinearRing shell) : this(shell, null)
        {
        }

        public Polygon(ILinearRing shell, ILinearRing[] holes)
        {
            this.shell = shell;
            this.holes = holes ?? new ILinearRing[0];
        }

        public ILinearRing Shell
        {
            get { return shell; }
        }

        public ILinearRing[] Holes
        {
            get { return holes; }
        }

        /// <summary>
        /// The vertices of the outer ring followed by those of each hole.
        /// </summary>
        public override Coordinate[] Coordinates
        {
            get { return shell.Coordinates.Concat(holes.SelectMany(h => h.Coordinates)).ToArray(); }
        }

        public override object Clone()
        {
            return new Polygon((ILinearRing) shell.Clone(), holes.Select(h => (ILinearRing) h.Clone()).ToArray());
        }
    }
}
