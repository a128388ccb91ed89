/*
 * Draws the values of a grid coverage as filled cells, dots, coloured edge lines or numbers, and
 * draws a grid's bare edges. Each coverage renderer walks one kind of grid element by index and
 * finds its value, either directly or by averaging through GetCellValue or GetVertexValue. It
 * turns that value into a colour with the theme, skips fully transparent colours, and projects
 * points through the optional transform before calling the primitives renderer. ReduceValues,
 * ElementTypeToReduceBeforeRendering and FixedPixelSizeOfElements tell the caller how elements may
 * be thinned before Render runs. GridVertexRenderer builds a matching coverage renderer whenever
 * its vertex mode is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Rendering.Optimize;
using SharpMap.Styles;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws the values of a grid coverage on the elements of its renderable grid.
    /// </summary>
    public interface IGridCoverageRenderer
    {
        /// <summary>
        /// The values may be thinned out together with the elements before drawing.
        /// </summary>
        bool ReduceValues { get; }

        /// <summary>
        /// The elements that are thinned out (at most one per few pixels) before drawing.
        /// </summary>
        GridElementType ElementTypeToReduceBeforeRendering { get; }

        /// <summary>
        /// The size in pixels of a drawn element; -1 when it follows the grid.
        /// </summary>
        int FixedPixelSizeOfElements { get; }

        /// <summary>
        /// The shown implementations index values by element number, with one value per cell, per
        /// vertex or per edge; the cell and vertex helpers work out which of these applies from
        /// values.Count.
        /// </summary>
        void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                    ITheme theme, IList<double> values, VectorStyle style);
    }

    /// <summary>
    /// Shared parts of the grid renderers: projection to map coordinates and value colours.
    /// </summary>
    public abstract class GridCoverageRendererBase : IGridCoverageRenderer
    {
        /// <summary>
        /// This is one static font shared by every renderer instance; it is used only by the label
        /// renderer.
        /// </summary>
        protected static readonly Font LabelFont = new Font(FontFamily.GenericSansSerif, 8f);

        /// <summary>
        /// It defaults to true; only the smooth cell renderer overrides it to false.
        /// </summary>
        public virtual bool ReduceValues
        {
            get { return true; }
        }

        public abstract GridElementType ElementTypeToReduceBeforeRendering { get; }

        /// <summary>
        /// The default of -1 means the element size follows the grid; the point and label renderers
        /// report a fixed size in pixels.
        /// </summary>
        public virtual int FixedPixelSizeOfElements
        {
            get { return -1; }
        }

        public abstract void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style);

        protected static PointF ToPoint(Func<Coordinate, Coordinate> transform, Coordinate coordinate)
        {
            // A null transform means the coordinates are used as they stand; the result is
            // narrowed from double to float.
            var c = transform != null ? transform(coordinate) : coordinate;
            return new PointF((float) c.X, (float) c.Y);
        }

        protected static Color GetColor(ITheme theme, double value)
        {
            // Without a theme every value is black, so no element is skipped as transparent.
            return theme != null ? theme.GetFillColor(value) : Color.Black;
        }

        protected static PointF[] GetCellPolygon(IRenderableGrid grid, int cellIndex, Func<Coordinate, Coordinate> transform)
        {
            // The corners keep the order the grid gives them, and each one is projected
            // separately.
            return grid.GetVertexIndicesForCell(cellIndex).Select(v => ToPoint(transform, grid.Vertices[v])).ToArray();
        }

        /// <summary>
        /// The value of a cell: its own (one value per cell), or the mean of its corners (one value
        /// per vertex; missing when a corner is missing).
        /// </summary>
        protected static double GetCellValue(IRenderableGrid grid, IList<double> values, int cellIndex, ITheme theme)
        {
            // The choice rests on the count alone: values matching NumCells are taken per cell,
            // and any other count is read per vertex. For a grid of 2x2 cells with 9 vertices, 4
            // values give each cell its own value, while 9 values give each cell the mean of its 4
            // corners.
            if (values.Count == grid.NumCells)
            {
                return values[cellIndex];
            }
            var corners = grid.GetVertexIndicesForCell(cellIndex).Select(v => values[v]).ToList();
            // One corner whose theme colour is Transparent blanks the whole cell as NaN rather
            // than pulling the mean towards a no-data value. Without a theme, a NaN corner still
            // makes the average NaN.
            if (theme != null && corners.Any(v => theme.GetFillColor(v) == Color.Transparent))
            {
                return double.NaN;
            }
            // For example, corners with the values 1, 2, 3 and 6 give 3.
            return corners.Average();
        }

        /// <summary>
        /// The value at a vertex: its own (one value per vertex) or the mean of its cells.
        /// </summary>
        protected static double GetVertexValue(IRenderableGrid grid, IList<double> values, int vertexIndex)
        {
            // Any other count is read as one value per cell, and the vertex takes the mean of the
            // cells around it.
            if (values.Count == grid.Vertices.Count)
            {
                return values[vertexIndex];
            }
            // Cells with a NaN value are left out of the mean, so cells of 4, NaN and 6 give 5; a
            // vertex with no valid cell gives NaN.
            var cells = grid.GetCellIndicesForVertex(vertexIndex).Where(c => !double.IsNaN(values[c])).ToList();
            return cells.Count > 0 ? cells.Average(c => values[c]) : double.NaN;
        }

        protected static string FormatValue(double value)
        {
            // G4 keeps four significant digits, so 1.23456 shows as 1.235 and 12345.6 as
            // 1.235E+04; the current culture picks the decimal separator.
            return value.ToString("G4", CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Fills each cell with the colour of its value.
    /// </summary>
    public class GridCellFlatCoverageRenderer : GridCoverageRendererBase
    {
        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return GridElementType.Cells; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            // A merged optimized grid carries its own fill colours and points already in map
            // coordinates, so values, theme and transform are not used on this path.
            var merged = grid as OptimizedRegularGridRenderableGrid;
            if (merged != null)
            {
                // cells merged into polygons with their colours, already in map coordinates
                for (var i = 0; i < merged.NumCells; i++)
                {
                    renderer.FillPolygon(merged.GetFillColor(i), merged.GetVerticesPoints(i).ToArray());
                }
                return;
            }

            for (var cell = 0; cell < grid.NumCells; cell++)
            {
                var color = GetColor(theme, GetCellValue(grid, values, cell, theme));
                // A colour with zero alpha marks a value the theme leaves undrawn, so that cell
                // gets no polygon at all.
                if (color.A == 0)
                {
                    continue;
                }
                renderer.FillPolygon(color, GetCellPolygon(grid, cell, transform));
            }
        }
    }

    /// <summary>
    /// Fills each cell with colours blended between its corners (the corner value is the mean of
    /// the cells around it).
    /// </summary>
    public class GridCellSmoothCoverageRenderer : GridCoverageRendererBase
    {
        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return GridElementType.Cells; }
        }

        /// <summary>
        /// Values are not thinned for this renderer, because each corner colour is averaged from
        /// the values of the cells around that vertex.
        /// </summary>
        public override bool ReduceValues
        {
            get { return false; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            for (var cell = 0; cell < grid.NumCells; cell++)
            {
                // If the centre colour is transparent, the whole cell is skipped before any corner
                // is looked at.
                var centerColor = GetColor(theme, GetCellValue(grid, values, cell, theme));
                if (centerColor.A == 0)
                {
                    continue;
                }
                var corners = grid.GetVertexIndicesForCell(cell);
                var cornerColors = corners.Select(v =>
                                                      {
                                                          var color = GetColor(theme, GetVertexValue(grid, values, v));
                                                          // A corner with no colour takes the centre colour,
                                                          // so the blend stays within the cell's own colour
                                                          // instead of fading out.
                                                          return color.A == 0 ? centerColor : color;
                                                      }).ToArray();
                renderer.FillPolygon(cornerColors, centerColor, GetCellPolygon(grid, cell, transform));
            }
        }
    }

    /// <summary>
    /// A coloured dot at each cell centre.
    /// </summary>
    public class GridCellPointCoverageRenderer : GridCoverageRendererBase
    {
        /// <summary>
        /// The dot size in pixels; FixedPixelSizeOfElements reports it as the whole number 6.
        /// </summary>
        private const float PointSize = 6f;

        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return GridElementType.Cells; }
        }

        public override int FixedPixelSizeOfElements
        {
            get { return (int) PointSize; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            for (var cell = 0; cell < grid.NumCells; cell++)
            {
                var color = GetColor(theme, GetCellValue(grid, values, cell, theme));
                if (color.A > 0)
                {
                    // The dot keeps the same pixel size at any zoom and is placed at the projected
                    // cell centre.
                    renderer.FillPoint(color, PointSize, ToPoint(transform, grid.GetCellCenter(cell)));
                }
            }
        }
    }

    /// <summary>
    /// A coloured dot of a fixed size at each vertex (grid points, samples).
    /// </summary>
    public class GridVertexPointCoverageRenderer : GridCoverageRendererBase
    {
        private readonly int pointSize;

        /// <summary>
        /// The point size is used both for the drawn dot and as the element size the caller thins
        /// by.
        /// </summary>
        public GridVertexPointCoverageRenderer(int pointSize)
        {
            this.pointSize = pointSize;
        }

        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return GridElementType.Vertices; }
        }

        public override int FixedPixelSizeOfElements
        {
            get { return pointSize; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            for (var vertex = 0; vertex < grid.Vertices.Count; vertex++)
            {
                var color = GetColor(theme, GetVertexValue(grid, values, vertex));
                if (color.A > 0)
                {
                    renderer.FillPoint(color, pointSize, ToPoint(transform, grid.Vertices[vertex]));
                }
            }
        }
    }

    /// <summary>
    /// Each edge as a line in the colour of its value.
    /// </summary>
    public class GridEdgeLineCoverageRenderer : GridCoverageRendererBase
    {
        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return GridElementType.Edges; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            // The loop stops at whichever is smaller, NumEdges or values.Count, so edges without a
            // value are not drawn. Values are read directly by edge index, with no averaging.
            for (var edge = 0; edge < grid.NumEdges && edge < values.Count; edge++)
            {
                var color = GetColor(theme, values[edge]);
                if (color.A == 0)
                {
                    continue;
                }
                // The line has a width of 3 and runs between the projected from-vertex and
                // to-vertex of the edge.
                renderer.DrawLine(color, 3f, ToPoint(transform, grid.Vertices[grid.GetVertexFromIndexForEdge(edge)]),
                                  ToPoint(transform, grid.Vertices[grid.GetVertexToIndexForEdge(edge)]));
            }
        }
    }

    /// <summary>
    /// The values as numbers at the vertices, cells or edges, in the colour of the value or black.
    /// </summary>
    public class GridLabelCoverageRenderer : GridCoverageRendererBase
    {
        /// <summary>
        /// The element type both chooses which elements get labels in Render and is reported as the
        /// type to thin.
        /// </summary>
        private readonly GridElementType elementType;
        private readonly bool colored;

        public GridLabelCoverageRenderer(GridElementType elementType, bool colored)
        {
            this.elementType = elementType;
            this.colored = colored;
        }

        public override GridElementType ElementTypeToReduceBeforeRendering
        {
            get { return elementType; }
        }

        public override int FixedPixelSizeOfElements
        {
            // Each label is counted as 30 pixels when the caller thins elements, which leaves room
            // for the text.
            get { return 30; }
        }

        public override void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform,
                                    ITheme theme, IList<double> values, VectorStyle style)
        {
            switch (elementType)
            {
                case GridElementType.Vertices:
                    for (var i = 0; i < grid.Vertices.Count; i++)
                    {
                        // Vertex labels use the vertex value, which is averaged from the cells
                        // around the vertex when the values are per cell.
                        DrawLabel(renderer, theme, GetVertexValue(grid, values, i), ToPoint(transform, grid.Vertices[i]));
                    }
                    break;
                case GridElementType.Cells:
                    for (var i = 0; i < grid.NumCells; i++)
                    {
                        // Cell labels sit at the projected cell centre and use the same cell value
                        // as the flat renderer.
                        DrawLabel(renderer, theme, GetCellValue(grid, values, i, theme), ToPoint(transform, grid.GetCellCenter(i)));
                    }
                    break;
                case GridElementType.Edges:
                    for (var i = 0; i < grid.NumEdges && i < values.Count; i++)
                    {
                        var from = grid.Vertices[grid.GetVertexFromIndexForEdge(i)];
                        var to = grid.Vertices[grid.GetVertexToIndexForEdge(i)];
                        // The midpoint is taken in grid coordinates and then projected once.
                        DrawLabel(renderer, theme, values[i], ToPoint(transform, new Coordinate((from.X + to.X) / 2, (from.Y + to.Y) / 2)));
                    }
                    break;
            }
        }

        /// <summary>
        /// This is shared by all three element kinds, so the transparency rule and the colour
        /// choice are the same for each.
        /// </summary>
        private void DrawLabel(IPrimitivesRenderer renderer, ITheme theme, double value, PointF point)
        {
            var color = GetColor(theme, value);
            // Values that the theme colours transparent get no label, even in mono mode.
            if (color.A == 0)
            {
                return;
            }
            // With colored false, all text is black and the theme serves only to decide which
            // values are shown.
            renderer.DrawText(FormatValue(value), LabelFont, colored ? color : Color.Black, point);
        }
    }

    /// <summary>
    /// The edges of a grid (without values): grey lines, blocked edges red.
    /// </summary>
    public class GridEdgeRenderer
    {
        public void Render(IPrimitivesRenderer renderer, IRenderableGrid grid, Func<Coordinate, Coordinate> transform)
        {
            // A null grid draws nothing; a null transform draws the vertex coordinates as they
            // stand.
            if (grid == null)
            {
                return;
            }
            for (var edge = 0; edge < grid.NumEdges; edge++)
            {
                var from = grid.Vertices[grid.GetVertexFromIndexForEdge(edge)];
                var to = grid.Vertices[grid.GetVertexToIndexForEdge(edge)];
                var c1 = transform != null ? transform(from) : from;
                var c2 = transform != null ? transform(to) : to;
                // Blocked edges are red and all other edges dim grey, each drawn with a width of
                // 1.
                renderer.DrawLine(grid.IsEdgeBlocked(edge) ? Color.Red : Color.DimGray, 1f,
                                  new PointF((float) c1.X, (float) c1.Y), new PointF((float) c2.X, (float) c2.Y));
            }
        }
    }

    /// <summary>
    /// How the values at the vertices of a grid are drawn.
    /// </summary>
    public enum RenderModeVertex
    {
        Point,
        ColoredNumbers,
        MonoNumbers
    }

    /// <summary>
    /// How the values of the cells of a grid are drawn.
    /// </summary>
    public enum RenderModeCell
    {
        Point,
        Flat,
        Smooth,
        ColoredNumbers,
        MonoNumbers
    }

    /// <summary>
    /// Gives the vertex renderer of the chosen render mode.
    /// </summary>
    public class GridVertexRenderer
    {
        private RenderModeVertex renderModeVertex;

        public GridVertexRenderer()
        {
            // Setting the mode through the property rather than the field makes sure
            // CoverageRenderer is built when the object is constructed.
            RenderModeVertex = RenderModeVertex.Point;
        }

        public RenderModeVertex RenderModeVertex
        {
            get { return renderModeVertex; }
            set
            {
                // Each assignment builds a new renderer: 6-pixel dots for Point, or vertex labels
                // that are coloured or black.
                renderModeVertex = value;
                switch (value)
                {
                    case RenderModeVertex.Point:
                        CoverageRenderer = new GridVertexPointCoverageRenderer(6);
                        break;
                    case RenderModeVertex.ColoredNumbers:
                        CoverageRenderer = new GridLabelCoverageRenderer(GridElementType.Vertices, true);
                        break;
                    case RenderModeVertex.MonoNumbers:
                        CoverageRenderer = new GridLabelCoverageRenderer(GridElementType.Vertices, false);
                        break;
                    default:
                        // An undefined enum value throws ArgumentOutOfRangeException.
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// The setter is private, so this renderer changes only when RenderModeVertex is assigned.
        /// </summary>
        public IGridCoverageRenderer CoverageRenderer { get; private set; }
    }
}
