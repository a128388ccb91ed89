using System;
using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api;

namespace SharpMap.Rendering
{
    /// <summary>
    /// How the values on the flow links of a grid are drawn.
    /// </summary>
    public enum FlowLinkRenderMode
    {
        Point,
        Diamond
    }

    /// <summary>
    /// Draws values on the flow links of an unstructured grid.
    /// </summary>
    public interface IFlowLinkRenderer
    {
        /// <summary>
        /// Draws the flow links <paramref name="flowLinkIndices"/>, the i-th with the i-th value.
        /// </summary>
        void Render(IPrimitivesRenderer renderer, Func<Coordinate, Coordinate> transform, UnstructuredGrid grid,
                    ITheme theme, IList<double> values, IList<int> flowLinkIndices);
    }

    /// <summary>
    /// A coloured dot at the centre of each flow link.
    /// </summary>
    public class UnstructuredGridFlowLinkPointCoverageRenderer : IFlowLinkRenderer
    {
        public void Render(IPrimitivesRenderer renderer, Func<Coordinate, Coordinate> transform, UnstructuredGrid grid,
                           ITheme theme, IList<double> values, IList<int> flowLinkIndices)
        {
            for (var i = 0; i < flowLinkIndices.Count; i++)
            {
                var color = theme.GetFillColor(values[i]);
                if (color.A == 0)
                {
                    continue;
                }
                var center = transform(grid.FlowLinks[flowLinkIndices[i]].GetCenter(grid.Vertices));
                renderer.FillPoint(color, 6f, new PointF((float) center.X, (float) center.Y));
            }
        }
    }

    /// <summary>
    /// Each flow link as a diamond between the centres of its two cells and the ends of its edge,
    /// filled with the colour of its value.
    /// </summary>
    public class UnstructuredGridFlowLinkDiamondCoverageRenderer : IFlowLinkRenderer
    {
        public void Render(IPrimitivesRenderer renderer, Func<Coordinate, Coordinate> transform, UnstructuredGrid grid,
                           ITheme theme, IList<double> values, IList<int> flowLinkIndices)
        {
            for (var i = 0; i < flowLinkIndices.Count; i++)
            {
                var color = theme.GetFillColor(values[i]);
                if (color.A == 0)
                {
                    continue;
                }
                var flowLink = grid.FlowLinks[flowLinkIndices[i]];
                var corners = new[]
                                  {
                                      CellCenter(grid, flowLink.CellFromIndex, flowLink),
                                      grid.Vertices[flowLink.Edge.VertexFromIndex],
                                      CellCenter(grid, flowLink.CellToIndex, flowLink),
                                      grid.Vertices[flowLink.Edge.VertexToIndex]
                                  };
                var points = new PointF[corners.Length];
                for (var c = 0; c < corners.Length; c++)
                {
                    var projected = transform(corners[c]);
                    points[c] = new PointF((float) projected.X, (float) projected.Y);
                }
                renderer.FillPolygon(color, points);
            }
        }

        /// <summary>
        /// The centre of the cell; for a link over the grid border (no cell), the link's own
        /// location or the middle of its edge.
        /// </summary>
        private static Coordinate CellCenter(UnstructuredGrid grid, int cellIndex, FlowLink flowLink)
        {
            if (cellIndex >= 0 && cellIndex < grid.Cells.Count)
            {
                return grid.Cells[cellIndex].Center;
            }
            return flowLink.Location ?? flowLink.Edge.GetEdgeCenter(grid);
        }
    }
}
