/*
 * Snaps a time by a SnappingMode. None keeps the time, CurrentMonth moves it to midnight on the
 * first of its month, and any other mode picks the closest of the navigatable's Times.
 */
using System;
using System.Linq;

namespace ObraZo.Utils
{
    /// <summary>
    /// Moves a selected time onto the times of an ITimeNavigatable, by its snapping mode.
    /// </summary>
    public static class SnappingCalculator
    {
        /// <summary>
        /// Uses the navigatable's own snapping mode; end takes no part in the result.
        /// </summary>
        public static DateTime GetStartTime(ITimeNavigatable timeNavigatable, DateTime start, DateTime end)
        {
            return Snap(timeNavigatable, timeNavigatable.SnappingMode, start);
        }

        /// <summary>
        /// The start moved onto the times by the given snapping mode.
        /// </summary>
        public static DateTime GetStartTime(ITimeNavigatable timeNavigatable, SnappingMode snappingMode, DateTime start, DateTime? end)
        {
            return Snap(timeNavigatable, snappingMode, start);
        }

        public static DateTime GetEndTime(ITimeNavigatable timeNavigatable, DateTime start, DateTime end)
        {
            return Snap(timeNavigatable, timeNavigatable.SnappingMode, end);
        }

        private static DateTime Snap(ITimeNavigatable timeNavigatable, SnappingMode snappingMode, DateTime time)
        {
            switch (snappingMode)
            {
                case SnappingMode.None:
                    return time;
                case SnappingMode.CurrentMonth:
                    return new DateTime(time.Year, time.Month, 1);
                default:
                    // Times is enumerated once into a list; with no times at all the time is
                    // returned as it is.
                    var times = timeNavigatable.Times == null ? null : timeNavigatable.Times.ToList();
                    if (times == null || times.Count == 0)
                    {
                        return time;
                    }
                    // Closest by absolute tick distance; on a tie the earlier entry wins because
                    // OrderBy is stable. Example: times 10:00 and 11:00 with 10:40 give 11:00.
                    return times.OrderBy(t => Math.Abs((t - time).Ticks)).First();
            }
        }
    }
}
