namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// Makes chart series; given a series, the new one shows the same values with the same title
    /// and color.
    /// </summary>
    public static class ChartSeriesFactory
    {
        public static ILineChartSeries CreateLineSeries(IChartSeries series = null)
        {
            return CopyFrom(new LineChartSeries(), series);
        }

        public static IAreaChartSeries CreateAreaSeries(IChartSeries series = null)
        {
            return CopyFrom(new AreaChartSeries(), series);
        }

        private static T CopyFrom<T>(T newSeries, IChartSeries series) where T : IChartSeries
        {
            if (series != null)
            {
                newSeries.Title = series.Title;
                newSeries.Color = series.Color;
                newSeries.DataSource = series.DataSource;
                newSeries.XValuesDataMember = series.XValuesDataMember;
                newSeries.YValuesDataMember = series.YValuesDataMember;
                newSeries.CheckDataSource();
            }
            return newSeries;
        }
    }
}
