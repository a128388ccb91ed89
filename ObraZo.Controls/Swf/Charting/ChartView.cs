/*
 * Shows a Chart in a ZedGraphControl that fills the view, and the control shares the chart's
 * GraphPane. Setting Data moves the Changed subscription to the new chart and redraws. Each later
 * Changed redraws again on the UI thread, and disposing drops the subscription.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// Draws a chart (its Data) with a ZedGraph control, again each time the chart changes.
    /// </summary>
    public partial class ChartView : UserControl, IChartView
    {
        private readonly ZedGraphControl graphControl;
        private Chart chart;

        public ChartView()
        {
            graphControl = new ZedGraphControl { Dock = DockStyle.Fill, IsShowPointValues = true };
            Controls.Add(graphControl);
            Data = new Chart();
        }

        public IChart Chart
        {
            get { return chart; }
        }

        /// <summary>
        /// The chart drawn (a Chart).
        /// </summary>
        public object Data
        {
            get { return chart; }
            set
            {
                if (chart != null)
                {
                    chart.Changed -= ChartChanged;
                }
                // Null gives a fresh chart, so chart is never null once the constructor has run.
                // An object that is not a Chart throws InvalidCastException.
                chart = (Chart) value ?? new Chart();
                chart.Changed += ChartChanged;
                graphControl.GraphPane = chart.GraphPane;
                UpdateChart();
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        private void ChartChanged(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // A change raised on another thread is queued to the UI thread with BeginInvoke,
            // without waiting for it.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateChart));
                return;
            }
            UpdateChart();
        }

        private void UpdateChart()
        {
            // Curves are rebuilt before AxisChange so that the axis scales are computed from the
            // new data, and Invalidate then repaints.
            chart.UpdateCurves();
            AddToolCurves();
            graphControl.AxisChange();
            graphControl.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && chart != null)
            {
                chart.Changed -= ChartChanged;
            }
            base.Dispose(disposing);
        }
    }
}
