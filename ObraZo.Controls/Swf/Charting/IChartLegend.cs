namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// The legend of a chart, naming its series.
    /// </summary>
    public interface IChartLegend
    {
        bool Visible { get; set; }
    }
}
