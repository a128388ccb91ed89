using System.Drawing;
using System.Drawing.Drawing2D;
using ObraZo.Functions.Generic;

namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series drawn as a filled area below its line.
    /// </summary>
    public interface IAreaChartSeries : IChartSeries
    {
        InterpolationType InterpolationType { get; set; }

        /// <summary>
        /// Percentage of transparency of the fill.
        /// </summary>
        int Transparency { get; set; }

        bool UseHatch { get; set; }

        HatchStyle HatchStyle { get; set; }

        Color HatchColor { get; set; }

        Color LineColor { get; set; }

        int LineWidth { get; set; }

        bool LineVisible { get; set; }

        Color PointerColor { get; set; }

        PointerStyles PointerStyle { get; set; }

        bool PointerVisible { get; set; }

        int PointerSize { get; set; }

        Color PointerLineColor { get; set; }

        bool PointerLineVisible { get; set; }
    }
}
