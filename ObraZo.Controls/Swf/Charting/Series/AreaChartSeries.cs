/*
 * Draws the series as a line and fills the area below it. The fill is the series color, made
 * see-through by Transparency, or a hatch of HatchColor over that color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using ZedGraph;

namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series drawn as its line with the area below it filled (with a hatch when asked).
    /// </summary>
    public class AreaChartSeries : ChartSeries, IAreaChartSeries
    {
        private int transparency;
        private bool useHatch;
        private HatchStyle hatchStyle;
        private Color hatchColor;

        public int Transparency
        {
            get { return transparency; }
            set { transparency = value; OnChanged(); }
        }

        public bool UseHatch
        {
            get { return useHatch; }
            set { useHatch = value; OnChanged(); }
        }

        public HatchStyle HatchStyle
        {
            get { return hatchStyle; }
            set { hatchStyle = value; OnChanged(); }
        }

        public Color HatchColor
        {
            get { return hatchColor; }
            set { hatchColor = value; OnChanged(); }
        }

        public override CurveItem CreateCurve()
        {
            var curve = (LineItem) base.CreateCurve();
            // Transparency is a percentage and the math is integer: 25 gives 255*75/100 = 191. A
            // value outside 0 to 100 gives an alpha that Color.FromArgb rejects with
            // ArgumentException.
            var alpha = 255 * (100 - Transparency) / 100;
            var fillColor = Color.FromArgb(alpha, Color);
            curve.Line.Fill = UseHatch
                                  ? new Fill(new HatchBrush(HatchStyle, Color.FromArgb(alpha, HatchColor), fillColor))
                                  : new Fill(fillColor);
            // An empty LineColor falls back to the series color.
            curve.Line.Color = LineColor.IsEmpty ? Color : LineColor;
            return curve;
        }
    }
}
