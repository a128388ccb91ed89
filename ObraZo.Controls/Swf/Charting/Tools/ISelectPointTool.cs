using System;
using System.Drawing;
using ObraZo.Controls.Swf.Charting.Series;

namespace ObraZo.Controls.Swf.Charting.Tools
{
    public enum NearestPointStyles
    {
        Circle,
        Rectangle
    }

    /// <summary>
    /// The point of a series chosen in a chart.
    /// </summary>
    public class PointEventArgs : EventArgs
    {
        public PointEventArgs(IChartSeries series, int index)
        {
            Series = series;
            Index = index;
        }

        public IChartSeries Series { get; private set; }

        /// <summary>
        /// Index of the point in the series (the row of its data source).
        /// </summary>
        public int Index { get; private set; }
    }

    /// <summary>
    /// Selects the point of a series nearest to a mouse click; the selected points are marked.
    /// </summary>
    public interface ISelectPointTool
    {
        Color SelectedPointerColor { get; set; }

        NearestPointStyles Style { get; set; }

        /// <summary>
        /// The Delete key removes the selected points (from the data source); else it is left to
        /// the owner.
        /// </summary>
        bool HandleDelete { get; set; }

        event EventHandler<PointEventArgs> SelectionChanged;

        void ClearSelection();

        void AddPointAtIndexToSelection(IChartSeries series, int index);

        /// <summary>
        /// Draws the marks of the selection again.
        /// </summary>
        void Invalidate();
    }
}
