/*
 * Date helpers for Period that work on month and day only: one tests whether a date falls inside
 * the period in that date's own year, the other moves both period bounds into a given year.
 */
using System;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class PeriodExtensions
    {
        public static bool IsInPeriod(this Period period, DateTime dateTime)
        {
            // The bounds take the year from dateTime, so a period of 1 Apr to 30 Jun matches 15
            // May of any year, both ends inclusive.
            var periodStart = new DateTime(dateTime.Year, period.StartTime.Month, period.StartTime.Day);
            var periodEnd = new DateTime(dateTime.Year, period.EndTime.Month, period.EndTime.Day);

            return periodStart <= dateTime && periodEnd >= dateTime;
        }


        /// <summary>
        /// Rewrites StartTime and EndTime in place with the same month and day; the time of day is
        /// dropped.
        /// </summary>
        public static void SetPeriodYear(this Period period, int year)
        {
            period.StartTime = new DateTime(year, period.StartTime.Month, period.StartTime.Day);
            period.EndTime = new DateTime(year, period.EndTime.Month, period.EndTime.Day);
        }
    }
}
