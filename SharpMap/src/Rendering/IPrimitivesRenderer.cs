using System;
using System.Drawing;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws the primitives of grids (lines, polygons, points, text) in world coordinates between
    /// <see cref="BeginDraw"/> and <see cref="EndDraw"/>. Point sizes are in pixels.
    /// </summary>
    public interface IPrimitivesRenderer : IDisposable
    {
        /// <summary>
        /// Starts drawing into <paramref name="g"/> (<paramref name="size"/> pixels), which shows
        /// the world rectangle <paramref name="worldBounds"/> (X, Y of its lower left corner).
        /// </summary>
        void BeginDraw(Graphics g, Size size, RectangleF worldBounds);

        void EndDraw();

        void DrawLine(Color color, float width, PointF from, PointF to);

        void DrawPolygon(Color color, float width, PointF[] points);

        void FillPolygon(Color color, PointF[] points);

        /// <summary>
        /// Fills the polygon with the colours of its vertices blended towards
        /// <paramref name="centerColor"/> at its centre.
        /// </summary>
        void FillPolygon(Color[] vertexColors, Color centerColor, PointF[] points);

        /// <summary>
        /// A round dot of <paramref name="pixelSize"/> pixels.
        /// </summary>
        void FillPoint(Color color, float pixelSize, PointF point);

        /// <summary>
        /// Text centred on the point.
        /// </summary>
        void DrawText(string text, Font font, Color color, PointF point);
    }
}
