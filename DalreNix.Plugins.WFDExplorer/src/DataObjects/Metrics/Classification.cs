using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    /// <summary>
    /// A classification 
    /// </summary>
    public abstract class Classification<T> : ObraZo.Utils.Data.Unique<long> 
        where T : ClassificationClass
    {
        protected Classification()
        {
            Classes = new Collection<T>();
        }

        public ICollection<T> Classes { get; private set; }

        /// <summary>
        /// Valid when, sorted by class number either way, each class's upper limit equals the next
        /// one's lower limit; an empty set is invalid.
        /// </summary>
        public virtual bool IsValid()
        {
            if(Classes.Count == 0)
            {
                return false;
            }

            // First look if the classes follow one another in ascending order...
            if (IsValid(from mc in Classes
                        orderby mc.ClassNumber ascending
                        select mc))
            {
                return true;
            }

            // Else look if they follow one another descending...
            if (IsValid(from mc in Classes
                        orderby mc.ClassNumber descending
                        select mc))
            {
                return true;
            }

            // The order is messed up!
            return false;
        }

        /// <summary>
        /// The classes are in an ascending order?
        /// </summary>
        protected virtual bool? ClassLimitsAreAscending()
        {
            if (Classes.Count == 0)
            {
                return null;
            }

            // First look if the classes follow one another in ascending order...
            if (IsValid(from mc in Classes
                        orderby mc.ClassNumber ascending
                        select mc))
            {
                return true;
            }

            // Else look if they follow one another descending...
            if (IsValid(from mc in Classes
                        orderby mc.ClassNumber descending
                        select mc))
            {
                return false;
            }

            // The order is messed up!
            return null;
        }

        private static bool IsValid(IEnumerable<T> orderedClasses)
        {
            // The ordered query is re-evaluated on each Count and ElementAt call, so this loop
            // re-sorts repeatedly; a single class always passes.
            for (int i = 0; i < orderedClasses.Count() - 1; i++)
            {
                var a = orderedClasses.ElementAt(i);
                var upperLimitOfA = a.UpperLimit;
                var b = orderedClasses.ElementAt(i + 1);

                // Exact float equality: limits must be the same stored value, not merely close.
                if (upperLimitOfA != b.LowerLimit)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
