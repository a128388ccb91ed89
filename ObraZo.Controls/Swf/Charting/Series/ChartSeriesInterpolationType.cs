namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// How a series is drawn between its points.
    /// </summary>
    public enum ChartSeriesInterpolationType
    {
        None,
        Linear,
        Constant
    }
}
