/*
 * Draws lines, polygons, filled points and centred text onto a GDI+ Graphics in pixel coordinates.
 * BeginDraw must come first. Every draw call reaches the Graphics through the Graphics property,
 * which throws InvalidOperationException once EndDraw or Dispose has cleared it. Each call creates
 * and disposes its own pen or brush, so only the Graphics reference is held between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws the primitives with GDI+; its coordinates are pixels (see
    /// <see cref="WorldToScreenRendererWrapper"/> for world coordinates).
    /// </summary>
    public class GdiPrimitivesRenderer : IPrimitivesRenderer
    {
        /// <summary>
        /// Comes from BeginDraw and is never disposed here; EndDraw and Dispose only drop the
        /// reference, so the caller keeps ownership.
        /// </summary>
        private Graphics graphics;

        public void BeginDraw(Graphics g, Size size, RectangleF worldBounds)
        {
            graphics = g;
            // Set on the caller's Graphics, so anti-aliasing stays on for it after EndDraw.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public void EndDraw()
        {
            graphics = null;
        }

        public void DrawLine(Color color, float width, PointF from, PointF to)
        {
            using (var pen = new Pen(color, width))
            {
                Graphics.DrawLine(pen, from, to);
            }
        }

        public void DrawPolygon(Color color, float width, PointF[] points)
        {
            using (var pen = new Pen(color, width))
            {
                Graphics.DrawPolygon(pen, points);
            }
        }

        public void FillPolygon(Color color, PointF[] points)
        {
            using (var brush = new SolidBrush(color))
            {
                Graphics.FillPolygon(brush, points);
            }
        }

        public void FillPolygon(Color[] vertexColors, Color centerColor, PointF[] points)
        {
            // The brush gives each point its colour from vertexColors in the same order and blends
            // towards centerColor at the middle of the path.
            using (var brush = new PathGradientBrush(points) { SurroundColors = vertexColors, CenterColor = centerColor })
            {
                Graphics.FillPolygon(brush, points);
            }
        }

        public void FillPoint(Color color, float pixelSize, PointF point)
        {
            using (var brush = new SolidBrush(color))
            {
                // Offsets the box by half the size so the circle is centred on point; pixelSize 6
                // at (10, 10) gives the box (7, 7, 6, 6).
                Graphics.FillEllipse(brush, point.X - pixelSize / 2, point.Y - pixelSize / 2, pixelSize, pixelSize);
            }
        }

        public void DrawText(string text, Font font, Color color, PointF point)
        {
            using (var brush = new SolidBrush(color))
            {
                // The text is measured first so it can be centred on point rather than hang from
                // its top-left corner.
                var size = Graphics.MeasureString(text, font);
                Graphics.DrawString(text, font, brush, point.X - size.Width / 2, point.Y - size.Height / 2);
            }
        }

        public void Dispose()
        {
            graphics = null;
        }

        private Graphics Graphics
        {
            get
            {
                if (graphics == null)
                {
                    throw new InvalidOperationException("Drawing outside BeginDraw/EndDraw");
                }
                return graphics;
            }
        }
    }
}
