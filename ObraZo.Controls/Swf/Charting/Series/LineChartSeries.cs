namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series drawn as a line through its points.
    /// </summary>
    public class LineChartSeries : ChartSeries, ILineChartSeries
    {
        public int Width
        {
            get { return LineWidth; }
            set { LineWidth = value; }
        }
    }
}
