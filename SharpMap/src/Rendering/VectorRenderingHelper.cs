/*
 * Draws vector geometries onto a GDI+ surface. RenderGeometry picks the polygon, line or point
 * drawer by the geometry's type, and each drawer converts map coordinates to image pixels through
 * the map's WorldToImage. Pixel coordinates are kept within a fixed range: polygon and line
 * vertices are clamped to it, while point symbols outside it are skipped. Geometry collections are
 * drawn by recursing with the same style.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Styles;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws geometries (map coordinates) into the image of a map with GDI+.
    /// </summary>
    public static class VectorRenderingHelper
    {
        /// <summary>
        /// Points more than this many pixels outside the image are pulled in, so GDI+ is not given
        /// huge coordinates.
        /// </summary>
        private const float MaxPixelOffset = 100000f;

        /// <summary>
        /// Draws the geometry in the style: polygons filled (and outlined when the outline is
        /// enabled), lines with the line pen (over the outline pen when enabled), points with the
        /// style's symbol or <paramref name="defaultSymbol"/>.
        /// </summary>
        public static void RenderGeometry(Graphics g, IMap map, IGeometry geometry, VectorStyle style, Bitmap defaultSymbol, bool clippingEnabled)
        {
            // Nothing is drawn without both a geometry and a style. Further down, a null pen,
            // brush or symbol likewise just draws less.
            if (geometry == null || style == null)
            {
                return;
            }

            var polygon = geometry as IPolygon;
            if (polygon != null)
            {
                // A disabled outline is passed as a null pen, which DrawPolygon takes to mean no
                // outline.
                DrawPolygon(g, polygon, style.Fill, style.EnableOutline ? style.Outline : null, clippingEnabled, map);
                return;
            }

            var multiPolygon = geometry as IMultiPolygon;
            if (multiPolygon != null)
            {
                DrawMultiPolygon(g, multiPolygon, style.Fill, style.EnableOutline ? style.Outline : null, clippingEnabled, map);
                return;
            }

            var lineString = geometry as ILineString;
            if (lineString != null)
            {
                // The outline pen is drawn first and the line pen over it, so a wider outline
                // shows as a border along the line.
                if (style.EnableOutline && style.Outline != null)
                {
                    DrawLineString(g, lineString, style.Outline, map);
                }
                DrawLineString(g, lineString, style.Line, map);
                return;
            }

            var multiLineString = geometry as IMultiLineString;
            if (multiLineString != null)
            {
                if (style.EnableOutline && style.Outline != null)
                {
                    DrawMultiLineString(g, multiLineString, style.Outline, map);
                }
                DrawMultiLineString(g, multiLineString, style.Line, map);
                return;
            }

            var point = geometry as IPoint;
            if (point != null)
            {
                DrawPoint(g, point, style.Symbol ?? defaultSymbol, style.SymbolScale, style.SymbolOffset, style.SymbolRotation, map);
                return;
            }

            // This case is checked last, so multi-geometries reach their own drawers above. Any
            // other collection, nested ones included, is drawn part by part.
            var collection = geometry as IGeometryCollection;
            if (collection != null)
            {
                foreach (var part in collection.Geometries)
                {
                    RenderGeometry(g, map, part, style, defaultSymbol, clippingEnabled);
                }
            }
        }

        public static void DrawPolygon(Graphics g, IPolygon polygon, Brush brush, Pen pen, bool clip, IMap map)
        {
            // A shell with fewer than three points cannot enclose an area, so the whole polygon,
            // holes included, is skipped.
            if (polygon.Shell == null || polygon.Shell.NumPoints < 3)
            {
                return;
            }
            // Alternate (even-odd) filling leaves the holes unfilled, since they are added as
            // further figures of the same path. Holes with fewer than three points are left out.
            using (var path = new GraphicsPath(FillMode.Alternate))
            {
                path.AddPolygon(ToImage(polygon.Shell.Coordinates, map));
                foreach (var hole in polygon.Holes.Where(h => h.NumPoints > 2))
                {
                    path.AddPolygon(ToImage(hole.Coordinates, map));
                }
                // The fill comes before the outline so the outline stays on top.
                if (brush != null)
                {
                    g.FillPath(brush, path);
                }
                if (pen != null)
                {
                    g.DrawPath(pen, path);
                }
            }
        }

        public static void DrawMultiPolygon(Graphics g, IMultiPolygon multiPolygon, Brush brush, Pen pen, bool clip, IMap map)
        {
            foreach (var polygon in multiPolygon.Geometries.OfType<IPolygon>())
            {
                DrawPolygon(g, polygon, brush, pen, clip, map);
            }
        }

        public static void DrawLineString(Graphics g, ILineString line, Pen pen, IMap map)
        {
            // A line is drawn only with a pen and at least two points.
            if (pen == null || line.NumPoints < 2)
            {
                return;
            }
            g.DrawLines(pen, ToImage(line.Coordinates, map));
        }

        public static void DrawMultiLineString(Graphics g, IMultiLineString lines, Pen pen, IMap map)
        {
            foreach (var line in lines.Geometries.OfType<ILineString>())
            {
                DrawLineString(g, line, pen, map);
            }
        }

        /// <summary>
        /// Draws the symbol centred on the point, scaled, moved by <paramref name="offset"/>
        /// (pixels) and turned by <paramref name="rotation"/> degrees.
        /// </summary>
        public static void DrawPoint(Graphics g, IPoint point, Bitmap symbol, float symbolScale, PointF offset, float rotation, IMap map)
        {
            if (point == null || symbol == null)
            {
                return;
            }
            var pixel = map.WorldToImage(point.Coordinate);
            // Points whose pixel is NaN or past MaxPixelOffset are skipped rather than clamped, so
            // a symbol never appears at a clamped position.
            if (!IsDrawable(pixel))
            {
                return;
            }
            // For example, a 20 by 12 symbol at scale 1.5 becomes 30 by 18 and is drawn from (-15,
            // -9), which centres it on the translated origin.
            var width = symbol.Width * symbolScale;
            var height = symbol.Height * symbolScale;
            // The graphics state is saved and restored so the translation and rotation do not
            // carry over to later drawing on the same Graphics.
            var state = g.Save();
            g.TranslateTransform(pixel.X + offset.X, pixel.Y + offset.Y);
            // A rotation of zero or NaN is not applied.
            if (rotation != 0f && !float.IsNaN(rotation))
            {
                g.RotateTransform(rotation);
            }
            g.DrawImage(symbol, -width / 2, -height / 2, width, height);
            g.Restore(state);
        }

        private static PointF[] ToImage(Coordinate[] coordinates, IMap map)
        {
            // Each vertex is converted and then clamped, keeping the order and count of the input.
            return coordinates.Select(c => Limit(map.WorldToImage(c))).ToArray();
        }

        private static bool IsDrawable(PointF p)
        {
            // The bound is exclusive: a coordinate of exactly MaxPixelOffset counts as not
            // drawable.
            return !float.IsNaN(p.X) && !float.IsNaN(p.Y) && Math.Abs(p.X) < MaxPixelOffset && Math.Abs(p.Y) < MaxPixelOffset;
        }

        private static PointF Limit(PointF p)
        {
            // For example, (250000, -40) becomes (100000, -40). Values within range pass
            // unchanged.
            return new PointF(Math.Max(-MaxPixelOffset, Math.Min(MaxPixelOffset, p.X)),
                              Math.Max(-MaxPixelOffset, Math.Min(MaxPixelOffset, p.Y)));
        }
    }
}
