/*
 * Adapter that exposes an IChartAxis to a property grid. Each property reads from and writes to
 * the wrapped axis directly and keeps no state of its own, so an edit in the grid reaches the
 * chart at once. The Category, DisplayName and Description attributes only shape how the grid
 * groups and labels the entries.
 */
using System.ComponentModel;
using ObraZo.Controls.Swf.Charting;

namespace DalreNix.Plugins.Series.Forms.GridProperties
{
    [DisplayName("Axis settings")]
    public class ChartAxisProperties
    {
        /// <summary>
        /// The axis that every property forwards to; it stays the same for the life of the wrapper.
        /// </summary>
        private readonly IChartAxis chartAxis;
        
        /// <summary>
        /// There is no null check: a null axis is stored, and each later property access then
        /// throws NullReferenceException.
        /// </summary>
        public ChartAxisProperties(IChartAxis chartAxis)
        {
            this.chartAxis = chartAxis;
        }

        [Category("General")]
        [DisplayName("Show labels")]
        [Description("Determines whether or not to show the labels of this axis")]
        public bool Labels
        {
            get { return chartAxis.Labels; }
            set { chartAxis.Labels = value; }
        }

        [DisplayName("Automatic range")]
        [Description("Automatically determine the min and max values using the series")]
        [Category("General")]
        public bool Automatic
        {
            get { return chartAxis.Automatic; }
            set { chartAxis.Automatic = value; }
        }

        /// <summary>
        /// Maximum and Minimum are passed through unchanged; this wrapper neither checks that
        /// Minimum stays below Maximum nor changes Automatic when they are set.
        /// </summary>
        [Category("General")]
        [DisplayName("Maximum axis value")]
        [Description("Maximum value for this axis")]
        public double Maximum
        {
            get { return chartAxis.Maximum; }
            set { chartAxis.Maximum = value; }
        }

        [DisplayName("Minimum axis value")]
        [Category("General")]
        [Description("Minimum value for this axis")]
        public double Minimum
        {
            get { return chartAxis.Minimum; }
            set { chartAxis.Minimum = value; }
        }

        [Description("The title of the axis")]
        [DisplayName("Axis title")]
        [Category("General")]
        public string Title
        {
            get { return chartAxis.Title; }
            set { chartAxis.Title = value; }
        }

        [DisplayName("Visible")]
        [Description("Determines whether or not to show the axis")]
        [Category("General")]
        public bool Visible
        {
            get { return chartAxis.Visible; }
            set { chartAxis.Visible = value; }
        }
    }
}
