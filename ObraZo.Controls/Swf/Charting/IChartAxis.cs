namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// An axis of a chart.
    /// </summary>
    public interface IChartAxis
    {
        /// <summary>
        /// Whether the values are written along the axis.
        /// </summary>
        bool Labels { get; set; }

        /// <summary>
        /// Whether minimum and maximum follow the values of the series.
        /// </summary>
        bool Automatic { get; set; }

        double Minimum { get; set; }

        double Maximum { get; set; }

        string Title { get; set; }

        bool Visible { get; set; }
    }
}
