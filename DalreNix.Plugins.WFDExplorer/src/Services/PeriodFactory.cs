/*
 * Turns PeriodDefinitions into Period objects dated in the fixed year 2012, and checks that
 * definitions form valid dates in that year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class PeriodFactory
    {
        /// <summary>
        /// Start and end are the same date, built from month and day in 2012. For example, Period
        /// 3, Month 7, Day 1 gives "Period 3" on 1 July 2012. An impossible month or day throws
        /// from the DateTime constructor.
        /// </summary>
        public static Period DefinePeriod(PeriodDefinition periodDefinition)
        {
            return new Period
            {
                Name = "Period " + periodDefinition.Period,
                Number = periodDefinition.Period,
                StartTime = new DateTime(2012, periodDefinition.Month, periodDefinition.Day),
                EndTime = new DateTime(2012, periodDefinition.Month, periodDefinition.Day),
            };
        }

        /// <summary>
        /// Relies on the DateTime constructor rejecting out-of-range parts. For example, (2012, 2,
        /// 29) returns true because 2012 is a leap year, while (2013, 2, 29) returns false.
        /// </summary>
        public static bool IsValidDate(int year, int month, int day)
        {
            try
            {
                DateTime date = new DateTime(year, month, day);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        public static bool AreDatesValidForDefaultYear(IList<PeriodDefinition> periodDefinitions)
        {
            // An empty list gives true. After the first invalid date, && stops calling
            // IsValidDate, but the remaining items are still visited.
            return periodDefinitions.Aggregate(true, (current, periodDefinition) => current && IsValidDate(2012, periodDefinition.Month, periodDefinition.Day));
        }

        public static IEnumerable<Period> SummerPeriodList(this IList<PeriodDefinition> periodDefinitions)
        {
            var summerPeriods = new List<Period>();
            foreach(var periodDefinition in periodDefinitions)
            {
                if(periodDefinition.Summer) summerPeriods.Add(DefinePeriod(periodDefinition));
            }
            return summerPeriods;
        }

        public static IEnumerable<Period> YearPeriodList(IList<PeriodDefinition> periodDefinitions)
        {
            var yearPeriods = new List<Period>();
            foreach(var periodDefinition in periodDefinitions)
            {
                yearPeriods.Add(DefinePeriod(periodDefinition));
            }
            return yearPeriods;
        }
    }
}
