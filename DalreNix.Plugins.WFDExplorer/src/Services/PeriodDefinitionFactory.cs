/*
 * Supplies the built-in period layouts as evented lists of PeriodDefinition: four quarters or
 * twelve months. Each period starts on day 1 of its month and is flagged as summer or not.
 * PeriodFactory turns such definitions into dated periods.
 */
using System;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class PeriodDefinitionFactory
    {
        /// <summary>
        /// Only Quarters and Months are handled. Any other value falls out of the switch and throws
        /// NotImplementedException naming that value. Each call builds a new list, so callers may
        /// change it without affecting later calls.
        /// </summary>
        public static IEventedList<PeriodDefinition> PredefinedPeriods(PeriodDefinitionType periodDefinitionType)
        {
            switch(periodDefinitionType)
            {
                case PeriodDefinitionType.Quarters:
                    return QuarterDefinitionSet();
                case PeriodDefinitionType.Months:
                    return MonthDefinitionSet();
            }

            throw new NotImplementedException(string.Format("{0} not supported", periodDefinitionType));
        }

        /// <summary>
        /// Quarters start in January, April, July and October. Only periods 2 and 3, from April to
        /// the end of September, are marked summer.
        /// </summary>
        private static IEventedList<PeriodDefinition> QuarterDefinitionSet()
        {
            return new EventedList<PeriodDefinition>
                       {
                           new PeriodDefinition { Period = 1, Month = 1, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 2, Month = 4, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 3, Month = 7, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 4, Month = 10, Day = 1, Summer = false },
                       };
        }

        /// <summary>
        /// The period number equals the month number. April through September, periods 4 to 9, are
        /// marked summer, which matches the two summer quarters.
        /// </summary>
        private static IEventedList<PeriodDefinition> MonthDefinitionSet()
        {
            return new EventedList<PeriodDefinition>
                       {
                           new PeriodDefinition { Period = 1, Month = 1, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 2, Month = 2, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 3, Month = 3, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 4, Month = 4, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 5, Month = 5, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 6, Month = 6, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 7, Month = 7, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 8, Month = 8, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 9, Month = 9, Day = 1, Summer = true },
                           new PeriodDefinition { Period = 10, Month = 10, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 11, Month = 11, Day = 1, Summer = false },
                           new PeriodDefinition { Period = 12, Month = 12, Day = 1, Summer = false },
                       };
        }
    }
}
