/*
 * Control drawing a list of times as ticks on a horizontal axis, with the selected range as a
 * band, the selection start as a red marker with its label, and the first and last times as
 * labels. ToX and ToTime map linearly between a time and an x position, from the first to the last
 * time, within AxisMargin pixels of each side. A press records a time. The release turns it into a
 * single time or a range and passes it to SetSelectionInterval, which stores it, repaints and
 * raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils;

namespace ObraZo.Controls.Swf.TimeNavigation
{
    /// <summary>
    /// Draws times on an axis with the selected time (or range) marked; the user selects by
    /// clicking (a time) or dragging (a range).
    /// </summary>
    public class TimeNavigationChart : UserControl
    {
        private const int AxisMargin = 20;
        /// <summary>
        /// Kept sorted ascending by the Times setter, so times[0] is the earliest and the last
        /// entry the latest.
        /// </summary>
        private List<DateTime> times = new List<DateTime>();
        private TimeNavigatableLabelFormatProvider formatProvider = new TimeNavigatableLabelFormatProvider();
        /// <summary>
        /// Already clamped to the axis by ToTime.
        /// </summary>
        private DateTime mouseDownTime;

        public TimeNavigationChart()
        {
            DoubleBuffered = true;
            SelectionMode = TimeSelectionMode.Single;
            ViewMode = ViewMode.Navigator;
        }

        public event EventHandler<TimeSelectionChangedEventArgs> SelectionChanged;

        public TimeSelectionMode SelectionMode { get; set; }

        public ViewMode ViewMode { get; set; }

        public DateTime SelectionStart { get; private set; }

        /// <summary>
        /// DateTime.MinValue when a single time is selected.
        /// </summary>
        public DateTime SelectionEnd { get; private set; }

        public bool IsMouseDown { get; private set; }

        public IEnumerable<DateTime> Times
        {
            get { return times; }
            set
            {
                // Null gives an empty list. The value is copied and sorted, so later changes to
                // the source aren't seen.
                times = value == null ? new List<DateTime>() : value.OrderBy(t => t).ToList();
                Invalidate();
            }
        }

        public void SetCustomDateTimeFormatProvider(TimeNavigatableLabelFormatProvider provider)
        {
            formatProvider = provider ?? new TimeNavigatableLabelFormatProvider();
            Invalidate();
        }

        /// <summary>
        /// The time span of the axis: from the first to the last time.
        /// </summary>
        public TimeSpan GetChartAxisTimeSpan()
        {
            // Fewer than two times give zero, which puts every time in the middle of the axis.
            return times.Count < 2 ? TimeSpan.Zero : times[times.Count - 1] - times[0];
        }

        public void SetSelectionInterval(DateTime start, DateTime end, bool raiseSelectionChanged)
        {
            // Start and end aren't checked against each other or against the times; the band shows
            // only when end is after start.
            SelectionStart = start;
            SelectionEnd = end;
            Invalidate();
            if (raiseSelectionChanged && SelectionChanged != null)
            {
                SelectionChanged(this, new TimeSelectionChangedEventArgs(start, end));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var y = Height / 2;
            g.DrawLine(Pens.Gray, AxisMargin, y, Width - AxisMargin, y);
            // With no times only the bare axis is drawn.
            if (times.Count == 0)
            {
                return;
            }

            if (SelectionEnd > SelectionStart)
            {
                var x1 = ToX(SelectionStart);
                g.FillRectangle(Brushes.LightSteelBlue, x1, y - 12, Math.Max(1, ToX(SelectionEnd) - x1), 24);
            }
            foreach (var time in times)
            {
                var x = ToX(time);
                g.DrawLine(Pens.Black, x, y - 5, x, y + 5);
            }
            // The marker shows only for a start within the times; the default start,
            // DateTime.MinValue, shows none.
            if (SelectionStart >= times[0] && SelectionStart <= times[times.Count - 1])
            {
                var x = ToX(SelectionStart);
                g.DrawLine(Pens.Red, x, y - 14, x, y + 14);
                // The label starts 50 pixels left of the marker, but not past the left edge.
                g.DrawString(formatProvider.FormatLabel(SelectionStart), Font, Brushes.Red, Math.Max(0, x - 50), y - 30);
            }
            g.DrawString(formatProvider.FormatLabel(times[0]), Font, Brushes.Black, 0, y + 14);
            var lastLabel = formatProvider.FormatLabel(times[times.Count - 1]);
            // Measured so the last label ends at the right edge.
            g.DrawString(lastLabel, Font, Brushes.Black, Width - g.MeasureString(lastLabel, Font).Width, y + 14);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (times.Count == 0)
            {
                // Returns because ToTime would index an empty list.
                return;
            }
            IsMouseDown = true;
            mouseDownTime = ToTime(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!IsMouseDown)
            {
                // Ignored without a press handled here, e.g. a press made while there were no
                // times.
                return;
            }
            IsMouseDown = false;
            var time = ToTime(e.X);
            // Single mode always selects the release time, with DateTime.MinValue as end. In other
            // modes a release at the press time gives a range with start equal to end, which draws
            // no band.
            if (SelectionMode == TimeSelectionMode.Single || time == mouseDownTime)
            {
                SetSelectionInterval(time, SelectionMode == TimeSelectionMode.Single ? DateTime.MinValue : time, true);
            }
            else
            {
                // Ordered so the start is the earlier time, whichever way the user dragged.
                SetSelectionInterval(time < mouseDownTime ? time : mouseDownTime, time < mouseDownTime ? mouseDownTime : time, true);
            }
        }

        private float ToX(DateTime time)
        {
            var span = GetChartAxisTimeSpan();
            // E.g. times 10:00 and 12:00 on a control 240 wide: 11:00 gives fraction 0.5 and x =
            // 20 + 0.5 × 200 = 120.
            var fraction = span == TimeSpan.Zero ? 0.5 : (time - times[0]).TotalSeconds / span.TotalSeconds;
            return (float) (AxisMargin + fraction * (Width - 2 * AxisMargin));
        }

        private DateTime ToTime(int x)
        {
            // Positions left or right of the axis clamp to the first or last time, and the width
            // is at least 1 so a narrow control doesn't divide by zero. E.g. width 240 and x = 170
            // give (170 − 20) / 200 = 0.75.
            var fraction = Math.Max(0, Math.Min(1, (x - AxisMargin) / (double) Math.Max(1, Width - 2 * AxisMargin)));
            return times[0] + TimeSpan.FromSeconds(GetChartAxisTimeSpan().TotalSeconds * fraction);
        }
    }
}
