using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// A chart: title, legend, axes and the series drawn in it.
    /// </summary>
    public interface IChart
    {
        string Title { get; set; }

        IChartLegend Legend { get; }

        IChartAxis LeftAxis { get; }

        IChartAxis BottomAxis { get; }

        IEventedList<IChartSeries> Series { get; }
    }
}
