/*
 * Steps a navigator's times with buttons and shows the current time in a label. Each button calls
 * a selection method of Navigator and then refreshes the label. Play starts a timer that selects
 * the next time and refreshes the label every half second until Stop is called. Navigator must be
 * set before any button is clicked or the timer ticks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    /// <summary>
    /// Buttons of the time navigator stepping through single times (first, previous, play, stop,
    /// next, last) and the label with the current time.
    /// </summary>
    public class TimeNavigationControls : UserControl
    {
        private readonly FlowLayoutPanel buttonsPanel;
        private readonly Label currentTimeLabel;
        private readonly Timer playTimer;

        public TimeNavigationControls()
        {
            currentTimeLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 20, TextAlign = ContentAlignment.MiddleCenter };
            buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
            // The handlers read Navigator at click time, so it can be set after construction but
            // must not be null when a button is used.
            AddButton(Resources.Rewind, "First time", (s, e) => Navigator.SelectFirstTime());
            AddButton(Resources.Previous, "Previous time", (s, e) => Navigator.SelectPreviousTime());
            // Play only starts the timer, so the first step comes after 500 ms.
            AddButton(Resources.Forward, "Play", (s, e) => playTimer.Start());
            AddButton(Resources.Stop, "Stop", (s, e) => Stop());
            AddButton(Resources.Next, "Next time", (s, e) => Navigator.SelectNextTime());
            AddButton(Resources.ArrowDown, "Last time", (s, e) => Navigator.SelectLastTime());
            Controls.Add(currentTimeLabel);
            Controls.Add(buttonsPanel);

            // The timer is created after the buttons, which works because the Play handler reads
            // playTimer only when it is clicked.
            playTimer = new Timer { Interval = 500 };
            playTimer.Tick += (s, e) =>
                                  {
                                      Navigator.SelectNextTime();
                                      UpdateCurrentTimeLabel();
                                  };
        }

        /// <summary>
        /// The navigator the buttons step.
        /// </summary>
        public TimeSeriesNavigator Navigator { get; set; }

        public void Stop()
        {
            playTimer.Stop();
        }

        /// <summary>
        /// Shows the start of the current selection.
        /// </summary>
        public void UpdateCurrentTimeLabel()
        {
            var timeNavigatable = Navigator == null ? null : Navigator.Data as ITimeNavigatable;
            // The label is empty when there is no navigable data or no selected time.
            currentTimeLabel.Text = timeNavigatable != null && timeNavigatable.TimeSelectionStart.HasValue
                                        ? GetFormatProvider(timeNavigatable).FormatLabel(timeNavigatable.TimeSelectionStart.Value)
                                        : "";
        }

        /// <summary>
        /// The buttons work only while there are times to step through.
        /// </summary>
        public void UpdateButtonsVisibility()
        {
            var timeNavigatable = Navigator == null ? null : Navigator.Data as ITimeNavigatable;
            // Data without times, or with a null or empty Times, disables every button.
            var hasTimes = timeNavigatable != null && timeNavigatable.Times != null && timeNavigatable.Times.Any();
            foreach (Control button in buttonsPanel.Controls)
            {
                button.Enabled = hasTimes;
            }
            if (!hasTimes)
            {
                // Playing stops when the times run out, so the timer does not keep ticking on
                // empty data.
                Stop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                playTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private static TimeNavigatableLabelFormatProvider GetFormatProvider(ITimeNavigatable timeNavigatable)
        {
            // Data without its own format provider is labelled by a default one.
            return timeNavigatable.CustomDateTimeFormatProvider ?? new TimeNavigatableLabelFormatProvider();
        }

        private void AddButton(Image image, string toolTip, EventHandler click)
        {
            // A button without an image shows the first letter of its tool tip, so Previous and
            // Play would both show "P".
            var button = new Button { Image = image, Size = new Size(22, 22), Margin = new Padding(1), Text = image == null ? toolTip.Substring(0, 1) : "" };
            new ToolTip().SetToolTip(button, toolTip);
            button.Click += click;
            // This handler is added after the click handler, so the label shows the time that the
            // click just selected.
            button.Click += (s, e) => UpdateCurrentTimeLabel();
            buttonsPanel.Controls.Add(button);
        }
    }
}
