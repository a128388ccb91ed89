namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// A view drawing a chart.
    /// </summary>
    public interface IChartView : IView
    {
        IChart Chart { get; }
    }
}
