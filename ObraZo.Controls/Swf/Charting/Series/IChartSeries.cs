using System.Drawing;

namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// A series of a chart: the x and y values are read from two members of the rows of its data
    /// source.
    /// </summary>
    public interface IChartSeries
    {
        string Title { get; set; }

        bool ShowInLegend { get; set; }

        Color Color { get; set; }

        /// <summary>
        /// A list (or binding list) of rows.
        /// </summary>
        object DataSource { get; set; }

        string XValuesDataMember { get; set; }

        string YValuesDataMember { get; set; }

        /// <summary>
        /// Reads the values from the data source again.
        /// </summary>
        void CheckDataSource();

        /// <summary>
        /// Reads the values from the data source again and draws them.
        /// </summary>
        void Refresh();
    }
}
