/*
 * Carries the start and end of a new time selection; TimeNavigationChart sets End to
 * DateTime.MinValue when a single time is selected.
 */
using System;

namespace ObraZo.Controls.Swf.TimeNavigation
{
    public class TimeSelectionChangedEventArgs : EventArgs
    {
        public TimeSelectionChangedEventArgs(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }
    }
}
