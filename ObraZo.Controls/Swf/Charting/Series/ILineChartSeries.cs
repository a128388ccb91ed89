namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series drawn as a line through its points.
    /// </summary>
    public interface ILineChartSeries : IChartSeries
    {
        PointerStyles PointerStyle { get; set; }
    }
}
