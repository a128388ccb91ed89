using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using SharpMap.Api;
using SharpMap.Rendering.Thematics;

namespace SharpMap.UI.Tools.Decorations
{
    /// <summary>
    /// Draws the colour scale of a gradient theme over the map: a bar with the colours from
    /// <see cref="Min"/> to <see cref="Max"/> and <see cref="NumberOfClasses"/> tick marks with
    /// their values. The theme is the given one, or that of the first visible layer with a gradient
    /// theme.
    /// </summary>
    public class GradientThemeRangeTool : LayoutComponentTool
    {
        private const int Padding = 4;
        private const int BarWidth = 16;
        private const int BarHeight = 150;
        private const int TickLength = 4;
        private int numberOfClasses;
        private int numberOfDecimals;
        private double? min;
        private double? max;

        public GradientThemeRangeTool()
        {
            Name = "colour scale";
            Font = new Font(FontFamily.GenericSansSerif, 8.25f);
            NumberOfClasses = 5;
            NumberOfDecimals = 2;
        }

        /// <summary>
        /// The theme shown; when not set, that of the first visible layer of the map with a gradient theme.
        /// </summary>
        public GradientTheme Theme { get; set; }

        public double Min
        {
            get
            {
                var theme = GetTheme();
                return min ?? (theme != null ? theme.Min : 0);
            }
            set { min = value; }
        }

        public double Max
        {
            get
            {
                var theme = GetTheme();
                return max ?? (theme != null ? theme.Max : 0);
            }
            set { max = value; }
        }

        public Font Font { get; set; }

        public int NumberOfDecimals
        {
            get { return numberOfDecimals; }
            set { numberOfDecimals = Math.Max(0, Math.Min(15, value)); }
        }

        /// <summary>
        /// The number of tick marks (at least 2: minimum and maximum).
        /// </summary>
        public int NumberOfClasses
        {
            get { return numberOfClasses; }
            set { numberOfClasses = Math.Max(2, value); }
        }

        private GradientTheme GetTheme()
        {
            if (Theme != null)
            {
                return Theme;
            }
            return Map == null
                       ? null
                       : Map.GetAllLayers(false).Where(l => l.Visible).Select(l => l.Theme).OfType<GradientTheme>().FirstOrDefault();
        }

        private string Label(double value)
        {
            return value.ToString("F" + NumberOfDecimals, CultureInfo.CurrentCulture);
        }

        protected override Size GetContentSize(Graphics graphics, IMap map)
        {
            if (GetTheme() == null)
            {
                return Size.Empty;
            }
            var labelWidth = Math.Max(graphics.MeasureString(Label(Min), Font).Width, graphics.MeasureString(Label(Max), Font).Width);
            var textHeight = graphics.MeasureString("0", Font).Height;
            return new Size((int) (BarWidth + TickLength + labelWidth) + 3 * Padding, (int) (BarHeight + textHeight) + 2 * Padding);
        }

        protected override void RenderContents(Graphics graphics, IMap map, Rectangle rectangle)
        {
            var theme = GetTheme();
            if (theme == null)
            {
                return;
            }
            var textHeight = graphics.MeasureString("0", Font).Height;
            var bar = new Rectangle(rectangle.X + Padding, rectangle.Y + Padding + (int) (textHeight / 2), BarWidth, BarHeight);

            // the maximum on top
            for (var i = 0; i < bar.Height; i++)
            {
                var value = Max - (Max - Min) * i / (bar.Height - 1);
                using (var pen = new Pen(theme.GetFillColor(value)))
                {
                    graphics.DrawLine(pen, bar.X, bar.Y + i, bar.Right, bar.Y + i);
                }
            }
            graphics.DrawRectangle(Pens.Black, bar);

            for (var i = 0; i < NumberOfClasses; i++)
            {
                var fraction = (double) i / (NumberOfClasses - 1);
                var y = bar.Y + (float) (fraction * bar.Height);
                var value = Max - (Max - Min) * fraction;
                graphics.DrawLine(Pens.Black, bar.Right, y, bar.Right + TickLength, y);
                graphics.DrawString(Label(value), Font, Brushes.Black, bar.Right + TickLength + Padding, y - textHeight / 2);
            }
        }
    }
}
