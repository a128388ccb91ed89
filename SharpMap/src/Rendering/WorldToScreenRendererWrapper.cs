/*
 * Wraps another primitives renderer and forwards every call to it, first mapping each world point
 * to a pixel of the image set up in BeginDraw. BeginDraw must come first, because it stores the
 * world rectangle and the scales that every later call uses. Before it is called the scales are
 * zero, so every point maps to the origin.
 */
using System.Drawing;
using System.Linq;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Lets a pixel renderer (GDI+) draw world coordinates: converts them to pixels of the image
    /// given to <see cref="BeginDraw"/>.
    /// </summary>
    public class WorldToScreenRendererWrapper : IPrimitivesRenderer
    {
        private readonly IPrimitivesRenderer renderer;
        private RectangleF world;
        private float scaleX;
        private float scaleY;

        public WorldToScreenRendererWrapper(IPrimitivesRenderer renderer)
        {
            this.renderer = renderer;
        }

        public void BeginDraw(Graphics g, Size size, RectangleF worldBounds)
        {
            world = worldBounds;
            // Pixels per world unit: 800 pixels over a world width of 400 gives 2. A world size of
            // zero or less gives a scale of 0, which puts every point on the left or top edge.
            scaleX = worldBounds.Width > 0 ? size.Width / worldBounds.Width : 0;
            scaleY = worldBounds.Height > 0 ? size.Height / worldBounds.Height : 0;
            // The wrapped renderer still receives the world bounds unchanged.
            renderer.BeginDraw(g, size, worldBounds);
        }

        public void EndDraw()
        {
            renderer.EndDraw();
        }

        public void DrawLine(Color color, float width, PointF from, PointF to)
        {
            renderer.DrawLine(color, width, ToScreen(from), ToScreen(to));
        }

        public void DrawPolygon(Color color, float width, PointF[] points)
        {
            renderer.DrawPolygon(color, width, ToScreen(points));
        }

        public void FillPolygon(Color color, PointF[] points)
        {
            renderer.FillPolygon(color, ToScreen(points));
        }

        public void FillPolygon(Color[] vertexColors, Color centerColor, PointF[] points)
        {
            renderer.FillPolygon(vertexColors, centerColor, ToScreen(points));
        }

        public void FillPoint(Color color, float pixelSize, PointF point)
        {
            renderer.FillPoint(color, pixelSize, ToScreen(point));
        }

        public void DrawText(string text, Font font, Color color, PointF point)
        {
            renderer.DrawText(text, font, color, ToScreen(point));
        }

        /// <summary>
        /// Disposing the wrapper also disposes the wrapped renderer.
        /// </summary>
        public void Dispose()
        {
            renderer.Dispose();
        }

        private PointF ToScreen(PointF p)
        {
            // Y is flipped so that larger world Y is higher on screen. With world (100, 50, 400,
            // 300) and scale 2, the point (300, 200) maps to ((300 - 100) * 2, (350 - 200) * 2) =
            // (400, 300), and the world top at Y = 350 maps to pixel row 0.
            return new PointF((p.X - world.X) * scaleX, (world.Bottom - p.Y) * scaleY);
        }

        private PointF[] ToScreen(PointF[] points)
        {
            return points.Select(ToScreen).ToArray();
        }
    }
}
