using System.Collections.Generic;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Grids
{
    /// <summary>
    /// A flow link of a staggered grid: the flow between two neighbouring cells through the edge
    /// they share.
    /// </summary>
    public class FlowLink
    {
        public FlowLink(int cellFromIndex, int cellToIndex, Edge edge)
        {
            CellFromIndex = cellFromIndex;
            CellToIndex = cellToIndex;
            Edge = edge;
        }

        public int CellFromIndex { get; set; }

        public int CellToIndex { get; set; }

        /// <summary>
        /// The edge the flow passes through.
        /// </summary>
        public Edge Edge { get; set; }

        /// <summary>
        /// The point where the flow is computed (the velocity point), when the net file gives it.
        /// </summary>
        public Coordinate Location { get; set; }

        /// <summary>
        /// The velocity point, else the middle of the edge.
        /// </summary>
        public Coordinate GetCenter(IList<Coordinate> vertices)
        {
            if (Location != null)
            {
                return Location;
            }
            var from = vertices[Edge.VertexFromIndex];
            var to = vertices[Edge.VertexToIndex];
            return new Coordinate((from.X + to.X) / 2.0, (from.Y + to.Y) / 2.0);
        }
    }
}
