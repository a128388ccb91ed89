/*
 * Wraps an IChart for a property grid, forwarding legend visibility and the title straight to the
 * chart and offering its left and bottom axes as expandable ChartAxisProperties rows.
 */
using System.ComponentModel;
using ObraZo.Controls.Swf.Charting;

namespace DalreNix.Plugins.Series.Forms.GridProperties
{
    [DisplayName("Chart settings")]
    public class ChartProperties
    {
        private readonly IChart chart;
        
        public ChartProperties(IChart data) {
            chart = data;
        }

        [Category("General")]
        [DisplayName("Legend visible")]
        [Description("Determines whether or not to show the legend")]
        public bool ShowLegend
        {
            // Goes through chart.Legend, so a chart whose Legend is null throws here.
            get { return chart.Legend.Visible; }
            set { chart.Legend.Visible = value; }
        }

        [DisplayName("Chart title")]
        [Description("The title of the chart")]
        [Category("General")]
        public string Title
        {
            get { return chart.Title; }
            set { chart.Title = value; }
        }
        
        [Category("General")]
        [DisplayName("Left axis")]
        [TypeConverter(typeof(ChartAxisPropertiesConverter))]
        [Description("Left axis of this chart")]
        public ChartAxisProperties LeftAxis
        {
            // A new wrapper is built on every read, which loses nothing because
            // ChartAxisProperties only forwards to chart.LeftAxis. With no setter, the grid can
            // expand the axis and edit its members but cannot replace the axis itself.
            get { return new ChartAxisProperties(chart.LeftAxis); }
        }

        [Category("General")]
        [Description("Bottom axis of this chart")]
        [TypeConverter(typeof(ChartAxisPropertiesConverter))]
        [DisplayName("Bottom axis")]
        public ChartAxisProperties BottomAxis
        {
            get { return new ChartAxisProperties(chart.BottomAxis); }
        }
    }
}
