/*
 * Keeps a list of selected points as pairs of chart series and point index. A left click on the
 * ZedGraph control sets that list, AddCurves draws it as marks, and the Delete key removes the
 * points' items from the series' data sources. A click finds the nearest point in the pane and
 * takes the curve's position in the pane's CurveList as the position of its series in the chart
 * view's DrawnSeries. It then replaces the selection, asks for a redraw and raises
 * SelectionChanged. AddCurves relies on the same position match to turn the selection back into
 * points, so the pane's curves must be in drawn-series order when it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Charting.Series;
using ZedGraph;

namespace ObraZo.Controls.Swf.Charting.Tools
{
    /// <summary>
    /// Select point tool of a chart view: a click selects the nearest point of a series.
    /// </summary>
    internal class SelectPointTool : ISelectPointTool
    {
        private readonly ChartView chartView;
        private readonly ZedGraphControl graphControl;
        /// <summary>
        /// Entries are not checked against the series' current size when added; AddCurves and the
        /// Delete handler each skip entries whose index is past what their series holds.
        /// </summary>
        private readonly List<KeyValuePair<IChartSeries, int>> selection = new List<KeyValuePair<IChartSeries, int>>();

        public SelectPointTool(ChartView chartView, ZedGraphControl graphControl)
        {
            this.chartView = chartView;
            this.graphControl = graphControl;
            SelectedPointerColor = Color.Blue;
            graphControl.MouseClick += GraphControlMouseClick;
            graphControl.KeyDown += GraphControlKeyDown;
        }

        public Color SelectedPointerColor { get; set; }

        public NearestPointStyles Style { get; set; }

        public bool HandleDelete { get; set; }

        public event EventHandler<PointEventArgs> SelectionChanged;

        public void ClearSelection()
        {
            selection.Clear();
        }

        public void AddPointAtIndexToSelection(IChartSeries series, int index)
        {
            // A null series or a negative index is dropped without notice, and the same pair may
            // be added more than once.
            if (series != null && index >= 0)
            {
                selection.Add(new KeyValuePair<IChartSeries, int>(series, index));
            }
        }

        public void Invalidate()
        {
            chartView.RedrawCurves();
        }

        /// <summary>
        /// The marks of the selected points, drawn over the series.
        /// </summary>
        internal void AddCurves(GraphPane pane, IList<IChartSeries> drawnSeries)
        {
            var points = new PointPairList();
            foreach (var selected in selection)
            {
                // The series' position in drawnSeries is taken as the position of its curve in
                // CurveList.
                var seriesIndex = drawnSeries.IndexOf(selected.Key);
                // Skipped when the series isn't drawn or the index is beyond the curve, e.g. index
                // 5 on a curve of 3 points.
                if (seriesIndex < 0 || seriesIndex >= pane.CurveList.Count || selected.Value >= pane.CurveList[seriesIndex].Points.Count)
                {
                    continue;
                }
                points.Add(pane.CurveList[seriesIndex].Points[selected.Value]);
            }
            // Any Style other than Circle draws squares.
            var symbol = Style == NearestPointStyles.Circle ? SymbolType.Circle : SymbolType.Square;
            // The mark curve is added after the series curves, so their positions in CurveList
            // stay as they were; with no valid entries it is an empty curve.
            var curve = pane.AddCurve("", points, SelectedPointerColor, symbol);
            curve.Line.IsVisible = false;
            curve.Label.IsVisible = false;
            curve.Symbol.Size = 10;
            curve.Symbol.Border.Width = 2;
        }

        private void GraphControlMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            CurveItem curve;
            int index;
            var pane = graphControl.GraphPane;
            // A click with no nearest point leaves the selection as it was.
            if (!pane.FindNearestPoint(e.Location, out curve, out index))
            {
                return;
            }
            var seriesIndex = pane.CurveList.IndexOf(curve);
            var drawnSeries = chartView.DrawnSeries;
            if (seriesIndex < 0 || seriesIndex >= drawnSeries.Count)
            {
                return;
            }
            var series = drawnSeries[seriesIndex];
            // A click replaces the whole selection with one point.
            selection.Clear();
            AddPointAtIndexToSelection(series, index);
            Invalidate();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new PointEventArgs(series, index));
            }
        }

        private void GraphControlKeyDown(object sender, KeyEventArgs e)
        {
            if (!HandleDelete || e.KeyCode != Keys.Delete || selection.Count == 0)
            {
                return;
            }
            // Highest index first, so removing one item does not shift the items still to be
            // removed from the same list: with 2 and 5 selected, removing 2 first would move the
            // item at 5 to 4.
            foreach (var selected in selection.OrderByDescending(s => s.Value))
            {
                var list = ListBindingHelper.GetList(selected.Key.DataSource) as IList;
                // Lists that can't shrink, or that are now shorter than the index, are left
                // unchanged; CheckDataSource runs for the series either way.
                if (list != null && !list.IsReadOnly && !list.IsFixedSize && selected.Value < list.Count)
                {
                    list.RemoveAt(selected.Value);
                }
                selected.Key.CheckDataSource();
            }
            // Cleared because the removed indexes no longer name the same points.
            selection.Clear();
            Invalidate();
        }
    }
}
