using System.Drawing;

namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series drawn as a line through its points.
    /// </summary>
    public interface ILineChartSeries : IChartSeries
    {
        PointerStyles PointerStyle { get; set; }

        int PointerSize { get; set; }

        Color PointerColor { get; set; }

        bool PointerLineVisible { get; set; }

        /// <summary>
        /// Width of the line.
        /// </summary>
        int Width { get; set; }
    }
}
