/*
 * Property-grid adapters for chart series. The base class forwards legend visibility and title to
 * any IChartSeries. The area subclass adds fill, hatch, outline and point settings by casting the
 * same stored series to IAreaChartSeries, and its Category attributes group these into Area Style,
 * Line Style and Point Style sections. No value is cached, so each edit is written to the series
 * immediately.
 */
using System.ComponentModel;
using System.Drawing;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Functions.Generic;

namespace DalreNix.Plugins.Series.Forms.GridProperties
{
    [DisplayName("Series settings")]
    public class ChartSeriesProperties
    {
        /// <summary>
        /// Internal rather than private so the derived adapter can reach it; readonly and set only
        /// in the constructor, so it always holds the series the wrapper was built for.
        /// </summary>
        internal readonly IChartSeries series;

        /// <summary>
        /// A null series is not rejected; property access would then throw NullReferenceException.
        /// </summary>
        public ChartSeriesProperties(IChartSeries chartSeries)
        {
            series = chartSeries;
        }

        [DisplayName("Show in legend")]
        [Description("Determines whether or not to show the series in the chart legend")]
        [Category("General")]
        public bool ShowInLegend
        {
            get { return series.ShowInLegend; }
            set { series.ShowInLegend = value; }
        }

        [Description("Title of the series")]
        [DisplayName("Title")]
        [Category("General")]
        public string Title
        {
            get { return series.Title; }
            set { series.Title = value; }
        }
    }

    [DisplayName("Area series")]
    public class AreaChartSeriesProperties : ChartSeriesProperties
    {
        /// <summary>
        /// The cast cannot fail for instances made through this class's constructor, which only
        /// accepts IAreaChartSeries and hands it to the base field; the cast is redone on every
        /// access rather than stored.
        /// </summary>
        private IAreaChartSeries AreaChartSeries { get { return (IAreaChartSeries) series; } }

        public AreaChartSeriesProperties(IAreaChartSeries areaChartSeries) : base(areaChartSeries)
        {
        }

        [Description("Interpolation type of the series")]
        [Category("General")]
        [DisplayName("Interpolation type")]
        public InterpolationType InterpolationType
        {
            get { return AreaChartSeries.InterpolationType; }
            set { AreaChartSeries.InterpolationType = value; }
        }

        /// <summary>
        /// Fill color goes through the base IChartSeries.Color, unlike the other area properties,
        /// which use the IAreaChartSeries members.
        /// </summary>
        [Category("Area Style")]
        [DisplayName("Fill color")]
        [Description("Color of the series")]
        public Color Color
        {
            get { return series.Color; } 
            set { series.Color = value; }
        }

        [Category("Area Style")]
        [Description("Percentage of transparency")]
        [DisplayName("Transparency")]
        public int Transparency
        {
            // The value is forwarded as given; this wrapper does not clamp it to a percentage
            // range.
            get { return AreaChartSeries.Transparency; }
            set { AreaChartSeries.Transparency = value; }
        }

        /// <summary>
        /// UseHatch, HatchStyle and HatchColor are forwarded independently; this class does not tie
        /// turning the hatch on to the other two settings.
        /// </summary>
        [Category("Area Style")]
        [Description("Hatch style of the series")]
        [DisplayName("Use hatch brush")]
        public bool UseHatch
        {
            get { return AreaChartSeries.UseHatch; }
            set { AreaChartSeries.UseHatch = value; }
        }

        [Category("Area Style")]
        [DisplayName("Hatch style")]
        [Description("Hatch style of the series")]
        public System.Drawing.Drawing2D.HatchStyle HatchStyle
        {
            get { return AreaChartSeries.HatchStyle; }
            set { AreaChartSeries.HatchStyle = value; }
        }

        [DisplayName("Hatch color")]
        [Category("Area Style")]
        [Description("Second color to use for the hatch of the series")]
        public Color HatchColor
        {
            get { return AreaChartSeries.HatchColor; }
            set { AreaChartSeries.HatchColor = value; }
        }

        [Description("Color of the series line")]
        [DisplayName("Outline color")]
        [Category("Line Style")]
        public Color LineColor
        {
            get { return AreaChartSeries.LineColor; }
            set { AreaChartSeries.LineColor = value; }
        }

        /// <summary>
        /// Line width, like the pointer size below, is an int passed straight through without range
        /// checks.
        /// </summary>
        [DisplayName("Width")]
        [Description("Width of the series line")]
        [Category("Line Style")]
        public int LineWidth
        {
            get { return AreaChartSeries.LineWidth; }
            set { AreaChartSeries.LineWidth = value; }
        } 
        
        /// <summary>
        /// Line Style and Point Style both contain an entry shown as Visible; the grid tells them
        /// apart only by category, while the property names LineVisible and PointerVisible stay
        /// distinct in code.
        /// </summary>
        [Description("Width of the series line")]
        [Category("Line Style")]
        [DisplayName("Visible")]
        public bool LineVisible
        {
            get { return AreaChartSeries.LineVisible; }
            set { AreaChartSeries.LineVisible = value; }
        }

        /// <summary>
        /// Shown as Fill color under Point Style; the area fill color above has the same display
        /// name under Area Style.
        /// </summary>
        [DisplayName("Fill color")]
        [Description("Color of the value pointers")]
        [Category("Point Style")]
        public Color PointerColor
        {
            get { return AreaChartSeries.PointerColor; }
            set { AreaChartSeries.PointerColor = value; }
        }

        [DisplayName("Shape")]
        [Category("Point Style")]
        [Description("Shape of the value pointers")]
        public PointerStyles PointerStyle
        {
            get { return AreaChartSeries.PointerStyle; }
            set { AreaChartSeries.PointerStyle = value; }
        }

        [Description("Show the points of this area series")]
        [Category("Point Style")]
        [DisplayName("Visible")]
        public bool PointerVisible
        {
            get { return AreaChartSeries.PointerVisible; }
            set { AreaChartSeries.PointerVisible = value; }
        }

        [Category("Point Style")]
        [Description("Size of the value pointers")]
        [DisplayName("Size")]
        public int PointerSize
        {
            get { return AreaChartSeries.PointerSize; }
            set { AreaChartSeries.PointerSize = value; }
        }

        /// <summary>
        /// These pointer outline settings apply to the point markers and are separate from
        /// LineColor and LineVisible, which belong to the series line.
        /// </summary>
        [DisplayName("Outline color")]
        [Description("Color of the line around the points")]
        [Category("Point Style")]
        public Color PointerLineColor
        {
            get { return AreaChartSeries.PointerLineColor; }
            set { AreaChartSeries.PointerLineColor = value; }
        }

        [Description("Show a line around the points")]
        [DisplayName("Show outline")]
        [Category("Point Style")]
        public bool PointerLineVisible
        {
            get { return AreaChartSeries.PointerLineVisible; }
            set { AreaChartSeries.PointerLineVisible = value; }
        }
    }
}
