/*
 * Shows a time navigation chart bound to an ITimeNavigatable and keeps the chart's selection and
 * the source's selection in step in both directions. Assigning Data moves the TimesChanged
 * subscription to the new source, redraws the chart at once and shows the side control panel only
 * for single-time selection. A TimesChanged event re-applies a selection and only flags a redraw;
 * a 500 ms timer performs that redraw while the control is visible, so several changes within one
 * interval produce one redraw. Selections the user makes on the chart go through
 * SnappingCalculator before being written back to the source, and the Select*Time methods step
 * through the source's times, wrapping at either end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.TimeNavigation;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.CommonTools.Gui.Properties;
using log4net;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    public partial class TimeSeriesNavigator : UserControl, ObraZo.Controls.IView
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TimeSeriesNavigator));
        /// <summary>
        /// Current data source, null when nothing is shown; it is replaced only through the Data
        /// setter, which also moves the TimesChanged subscription.
        /// </summary>
        private ITimeNavigatable timeNavigatable;
        private readonly Timer updateTimer;
        /// <summary>
        /// Set by the TimesChanged handler and cleared by the timer tick after a redraw, so it
        /// stays true while the control is hidden and the redraw happens on the first tick after it
        /// becomes visible.
        /// </summary>
        private bool requiresUpdate;

        public TimeSeriesNavigator()
        {
            InitializeComponent();

            SuspendLayout();
            // The panel is handed this navigator and stays hidden until Data supplies a source in
            // single selection mode.
            panelControls.Navigator = this;
            panelControls.Visible = false;
            panelControls.UpdateCurrentTimeLabel();
            ResumeLayout();

            Text = Resources.TimeSeriesNavigator_TimeSeriesNavigator_Time_Navigator;

            // The timer is enabled here and keeps ticking for the control's whole lifetime; each
            // tick is cheap unless a redraw is pending.
            updateTimer = new Timer { Interval = 500 };
            updateTimer.Tick += UpdateTimerTick;
            updateTimer.Enabled = true;
            
            //add time navigation events
            timeNavigationChart.SelectionChanged += TimeNavigationChartSelectionChanged;
        }

        /// <summary>
        /// Unhooks the chart and timer handlers before disposing; base.Dispose() then runs
        /// Dispose(bool), which also detaches TimesChanged from the current source and disposes the
        /// timer, panel and components.
        /// </summary>
        public void Dispose()
        {
            timeNavigationChart.SelectionChanged -= TimeNavigationChartSelectionChanged;
            panelControls.Dispose();
            updateTimer.Stop();
            updateTimer.Tick -= UpdateTimerTick;
            updateTimer.Dispose();
            base.Dispose();
        }

        private void UpdateTimerTick(object sender, System.EventArgs e)
        {
            if (!requiresUpdate)
            {
                return;
            }

            if (!Visible)
            {
                return;
            }

            UpdateChart();

            // Panel visibility is re-evaluated after every deferred redraw because the source's
            // selection mode may have changed together with its times.
            panelControls.Visible = timeNavigatable != null && timeNavigatable.SelectionMode == TimeSelectionMode.Single;

            requiresUpdate = false;
        }

        /// <summary>
        /// Chart-to-source direction: both ends are snapped from the chart's raw selection and
        /// written only when they differ from the source's current values, so an unchanged
        /// selection causes no SetCurrentTimeSelection call; the label is refreshed even when there
        /// is no source.
        /// </summary>
        private void TimeNavigationChartSelectionChanged(object sender, TimeSelectionChangedEventArgs e)
        {
            if (timeNavigatable != null)
            {
                DateTime newTimeSelectionStart = SnappingCalculator.GetStartTime(timeNavigatable, timeNavigationChart.SelectionStart, timeNavigationChart.SelectionEnd);
                DateTime newTimeSelectionEnd = SnappingCalculator.GetEndTime(timeNavigatable, timeNavigationChart.SelectionStart, timeNavigationChart.SelectionEnd);

                if (timeNavigatable.TimeSelectionStart != newTimeSelectionStart || timeNavigatable.TimeSelectionEnd != newTimeSelectionEnd)
                {
                    timeNavigatable.SetCurrentTimeSelection(newTimeSelectionStart, newTimeSelectionEnd);
                }
            }
            panelControls.UpdateCurrentTimeLabel();
        }

        public object Data
        {
            get
            {
                return timeNavigatable;
            }
            set
            {
                panelControls.Stop();

                SuspendLayout();

                panelControls.Visible = false;

                if (timeNavigatable != null)
                {
                    timeNavigatable.TimesChanged -= TimeNavigatableTimesChanged;
                }

                // A non-null value that is not an ITimeNavigatable makes this cast throw
                // InvalidCastException; null is accepted and clears the chart in UpdateChart.
                timeNavigatable = (ITimeNavigatable) value;

                if (timeNavigatable != null)
                {
                    timeNavigatable.TimesChanged += TimeNavigatableTimesChanged;
                }

                // Redraws immediately instead of waiting for the timer, so the new source is
                // visible as soon as it is assigned.
                UpdateChart();

                if (timeNavigatable != null && timeNavigatable.SelectionMode == TimeSelectionMode.Single)
                {
                    panelControls.Visible = true;
                }

                ResumeLayout();

                panelControls.UpdateButtonsVisibility();

                panelControls.UpdateCurrentTimeLabel();
            }
        }

        public TimeSpan GetChartAxisTimeSpan()
        {
            return timeNavigationChart.GetChartAxisTimeSpan();
        }

        /// <summary>
        /// Source-to-chart reaction: while the mouse button is down on the chart the selection is
        /// left untouched; otherwise null or empty times reset both ends to DateTime.MinValue,
        /// JumpToLast selects the final element of Times with no end, and in all other cases the
        /// chart's current selection is written back to the source.
        /// </summary>
        [NoNotifyPropertyChange]
        private void TimeNavigatableTimesChanged()
        {
            if (!timeNavigationChart.IsMouseDown)
            {
                if (timeNavigatable.Times == null || !timeNavigatable.Times.Any())
                {
                    //reset selection when no data available
                    timeNavigatable.SetCurrentTimeSelection(DateTime.MinValue, DateTime.MinValue);
                }
                else
                {
                    if (JumpToLast)
                    {
                        var lastTimeIndex = timeNavigatable.Times.Last();
                        Log.DebugFormat(Resources.TimeSeriesNavigator_TimeNavigatableTimesChanged_Jumping_to_the_last_time___0_____, lastTimeIndex);
                        timeNavigatable.SetCurrentTimeSelection(lastTimeIndex, null);
                    }
                    else
                    {
                        timeNavigatable.SetCurrentTimeSelection(timeNavigationChart.SelectionStart, timeNavigationChart.SelectionEnd);
                    }
                }
            }

            // The chart itself is not redrawn here; UpdateTimerTick does it on its next tick.
            requiresUpdate = true;
            panelControls.UpdateButtonsVisibility();
            panelControls.UpdateCurrentTimeLabel();
        }

        /// <summary>
        /// Pushes the source's state into the chart: a missing source empties the chart, while a
        /// missing start falls back to the first time and a missing end to the last time only in
        /// Range mode, else DateTime.MinValue. For example, in Single mode with times 10:00, 11:00
        /// and no selection, start becomes 10:00 and end DateTime.MinValue; these values are also
        /// written back to the source.
        /// </summary>
        private void UpdateChart()
        {
            if (timeNavigatable == null)
            {
                timeNavigationChart.Times = new List<DateTime>();
                timeNavigationChart.SetSelectionInterval(DateTime.MinValue, DateTime.MinValue, false);
                return;
            }

            timeNavigationChart.SelectionMode = timeNavigatable.SelectionMode;
            timeNavigationChart.SetCustomDateTimeFormatProvider(timeNavigatable.CustomDateTimeFormatProvider);

            timeNavigationChart.Times = timeNavigatable.Times;
            DateTime timeSelectionStart = timeNavigatable.TimeSelectionStart ?? (timeNavigatable.Times != null && timeNavigatable.Times.Any() ? timeNavigatable.Times.First() : DateTime.MinValue);
            DateTime timeSelectionEnd = timeNavigatable.TimeSelectionEnd ?? (timeNavigatable.SelectionMode == TimeSelectionMode.Range && timeNavigatable.Times != null && timeNavigatable.Times.Any() ? timeNavigatable.Times.Last() : DateTime.MinValue);

            timeNavigatable.SetCurrentTimeSelection(timeSelectionStart, timeSelectionEnd);

            // The chart is left alone when it already shows exactly this interval.
            if (timeSelectionStart == timeNavigationChart.SelectionStart && timeSelectionEnd == timeNavigationChart.SelectionEnd)
            {
                return;
            }

            timeNavigationChart.SetSelectionInterval(timeSelectionStart, timeSelectionEnd, false);
        }

        public Image Image { get; set; }

        /// <summary>
        /// When true, every TimesChanged event not made during a mouse press moves the selection to
        /// the last time.
        /// </summary>
        public bool JumpToLast { get; set; }

        public void EnsureVisible(object item) {}

        public ObraZo.Controls.ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// The current time is the selection start, or the first time in list order if there is
        /// none; times are sorted and the first strictly later one is taken. With times 10:00,
        /// 11:00, 12:00 and current 12:00 nothing is later, so the selection wraps to
        /// SelectFirstTime.
        /// </summary>
        public void SelectNextTime()
        {
            var times = GetTimes();
            if(times == null)
            {
                return;
            }

            var currentTime = timeNavigatable.TimeSelectionStart ?? times[0];
            DateTime nextTime = times.OrderBy(t => t).Where(t => t > currentTime).FirstOrDefault();
            if(nextTime == default(DateTime))
            {
                SelectFirstTime();
                return;
            }

            // The end is passed as null, so UpdateChart fills it with the last time when the
            // source is in Range mode.
            timeNavigatable.SetCurrentTimeSelection(nextTime, null);
            UpdateChart();
        }

        /// <summary>
        /// Mirror of SelectNextTime: it takes the latest time strictly earlier than the current one
        /// and wraps to SelectLastTime when there is none.
        /// </summary>
        public void SelectPreviousTime()
        {
            var times = GetTimes();
            if(times == null)
            {
                return;
            }

            var currentTime = timeNavigatable.TimeSelectionStart ?? times[0];
            DateTime previousTime = times.OrderBy(t => t).Where(t => t < currentTime).LastOrDefault();
            if (previousTime == default(DateTime))
            {
                SelectLastTime();
                return;
            }

            timeNavigatable.SetCurrentTimeSelection(previousTime, null);
            UpdateChart();
        }

        public void SelectFirstTime()
        {
            var times = GetTimes();
            if(times == null)
            {
                return;
            }

            // First and last are taken in list order, not sorted order, and form the range that
            // SnappingCalculator snaps; the result becomes a single-point selection.
            DateTime firstTime = SnappingCalculator.GetStartTime(timeNavigatable, times.First(), times.Last());
            timeNavigatable.SetCurrentTimeSelection(firstTime, null);
            UpdateChart();
        }

        public void SelectLastTime()
        {
            var times = GetTimes();
            if (times == null)
            {
                return;
            }

            DateTime lastTime = SnappingCalculator.GetEndTime(timeNavigatable, times.First(), times.Last());
            timeNavigatable.SetCurrentTimeSelection(lastTime, null);
            UpdateChart();
        }

        /// <summary>
        /// Copies the source's times into a list and returns null for no source, null times or no
        /// entries, so callers need one null check and may index times[0] safely.
        /// </summary>
        private IList<DateTime> GetTimes()
        {
            if(timeNavigatable == null || timeNavigatable.Times == null)
            {
                return null;
            }
            
            var times = timeNavigatable.Times.ToList();
            
            if(!times.Any())
            {
                return null;
            }

            return times;
        }

        /// <summary>
        /// Releases managed resources only when disposing is true: the TimesChanged subscription,
        /// the timer, the panel and the designer components, followed by the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && timeNavigatable != null)
            {
                timeNavigatable.TimesChanged -= TimeNavigatableTimesChanged;
            }

            //updateTimer can be null if Dispose is called in base constructor
            if (disposing && (updateTimer != null))
            {
                updateTimer.Dispose();
            }

            if (disposing && panelControls != null)
            {
                panelControls.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit IView implementation that reports the control's own Visible value.
        /// </summary>
        bool ObraZo.Controls.IView.Visible
        {
            get
            {
                return Visible;
            }
        }
    }
}
