/*
 * Wraps a ZedGraph GraphPane as an IChart, with the title, legend, left and bottom axes and series
 * list all writing through to the pane. Every change ends in the Changed event: a setting here, an
 * axis or legend setting, a series added or removed, or a series' own Changed. A listener then
 * calls UpdateCurves to rebuild the pane's curves from the visible series.
 */
using System;
using System.Drawing;
using System.Linq;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ZedGraph;

namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// A chart drawn by ZedGraph: the series become the curves of its graph pane.
    /// </summary>
    public class Chart : IChart
    {
        /// <summary>
        /// Its handler subscribes to each added ChartSeries, so changes in that series reach
        /// Changed.
        /// </summary>
        private readonly EventedList<IChartSeries> series = new EventedList<IChartSeries>();

        public Chart()
        {
            // Starts with a 640 by 480 rectangle, empty chart and axis titles, and the legend on
            // the right.
            GraphPane = new GraphPane(new RectangleF(0, 0, 640, 480), "", "", "");
            GraphPane.Legend.Position = LegendPos.Right;
            Legend = new ChartLegend(this, GraphPane.Legend);
            LeftAxis = new ChartAxis(this, GraphPane.YAxis);
            BottomAxis = new ChartAxis(this, GraphPane.XAxis);
            series.CollectionChanged += SeriesCollectionChanged;
        }

        /// <summary>
        /// Raised when a series or its values changed: the chart is to be drawn again.
        /// </summary>
        public event EventHandler Changed;

        public GraphPane GraphPane { get; private set; }

        public string Title
        {
            get { return GraphPane.Title.Text; }
            set
            {
                GraphPane.Title.Text = value;
                // An empty or null title hides the title area instead of drawing an empty one.
                GraphPane.Title.IsVisible = !string.IsNullOrEmpty(value);
                SeriesChanged(this, EventArgs.Empty);
            }
        }

        public IChartLegend Legend { get; private set; }

        public IChartAxis LeftAxis { get; private set; }

        public IChartAxis BottomAxis { get; private set; }

        public IEventedList<IChartSeries> Series
        {
            get { return series; }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Title) ? "Chart" : Title;
        }

        /// <summary>
        /// Makes the curves of the graph pane from the series.
        /// </summary>
        public void UpdateCurves()
        {
            // The curve list is emptied first, so each call rebuilds it instead of adding
            // duplicates.
            GraphPane.CurveList.Clear();
            // Only visible ChartSeries are drawn, and any other IChartSeries in the list is
            // skipped. The list order becomes the curve order.
            var chartSeries = series.OfType<ChartSeries>().Where(s => s.Visible).ToList();
            // A single series with DateTime x values switches the whole x axis to dates: a time
            // series next to a numeric one puts both on a date axis.
            GraphPane.XAxis.Type = chartSeries.Any(s => s.HasDateTimeXValues) ? AxisType.Date : AxisType.Linear;
            foreach (var s in chartSeries)
            {
                GraphPane.CurveList.Add(s.CreateCurve());
            }
        }

        private void SeriesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var chartSeries = e.Item as ChartSeries;
            if (chartSeries != null)
            {
                // Add subscribes to the series' Changed and Remove unsubscribes. Changed is raised
                // once for every action, whatever the item is.
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    chartSeries.Changed += SeriesChanged;
                }
                else if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    chartSeries.Changed -= SeriesChanged;
                }
            }
            SeriesChanged(this, EventArgs.Empty);
        }

        private void SeriesChanged(object sender, EventArgs e)
        {
            // Listeners always get the chart as sender, whatever raised the change. Nothing
            // happens when no one listens.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// An axis of the graph pane.
        /// </summary>
        private class ChartAxis : IChartAxis
        {
            private readonly Chart chart;
            private readonly Axis axis;

            public ChartAxis(Chart chart, Axis axis)
            {
                this.chart = chart;
                this.axis = axis;
            }

            public bool Labels
            {
                get { return axis.Scale.IsVisible; }
                set { axis.Scale.IsVisible = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }

            public bool Automatic
            {
                // True only when both ends of the scale are automatic, and setting it switches
                // both.
                get { return axis.Scale.MinAuto && axis.Scale.MaxAuto; }
                set
                {
                    axis.Scale.MinAuto = value;
                    axis.Scale.MaxAuto = value;
                    chart.SeriesChanged(chart, EventArgs.Empty);
                }
            }

            public double Minimum
            {
                get { return axis.Scale.Min; }
                // Like every setter here, the value goes straight to the ZedGraph axis and the
                // setter then raises the chart's Changed.
                set { axis.Scale.Min = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }

            public double Maximum
            {
                get { return axis.Scale.Max; }
                set { axis.Scale.Max = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }

            public string Title
            {
                get { return axis.Title.Text; }
                set { axis.Title.Text = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }

            public bool Visible
            {
                get { return axis.IsVisible; }
                set { axis.IsVisible = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }
        }

        private class ChartLegend : IChartLegend
        {
            private readonly Chart chart;
            private readonly ZedGraph.Legend legend;

            public ChartLegend(Chart chart, ZedGraph.Legend legend)
            {
                this.chart = chart;
                this.legend = legend;
            }

            public bool Visible
            {
                get { return legend.IsVisible; }
                set { legend.IsVisible = value; chart.SeriesChanged(chart, EventArgs.Empty); }
            }
        }
    }
}
