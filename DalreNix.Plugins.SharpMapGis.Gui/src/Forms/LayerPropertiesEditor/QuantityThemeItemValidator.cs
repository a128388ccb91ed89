using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Index.Bintree;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor
{
    /// <summary>
    /// Flags entries whose range overlaps another entry's range or whose lower bound is not below
    /// its upper bound.
    /// </summary>
    public static class QuantityThemeItemValidator
    {
        /// <summary>
        /// Gets the invalid quantity theme items
        /// </summary>
        /// <param name="quantityThemeItems"></param>
        /// <param name="minNumValue"></param>
        /// <param name="maxNumValue"></param>
        /// <returns></returns>
        public static IEnumerable<QuantityThemeItem> GetInvalidThemeItems(IList<QuantityThemeItem> quantityThemeItems, double minNumValue, double maxNumValue)
        {
            // Results are yielded lazily, so the list is re-read each time the result is
            // enumerated.
            foreach (QuantityThemeItem themeItem in quantityThemeItems)
            {
                var validThemeItem = false;

                //If there are overlapping themeItems then the theme item is invalid
                if (quantityThemeItems.Any(other => !ReferenceEquals(other, themeItem) && IntervalsOverlap(other.Interval, themeItem.Interval)))
                {
                    validThemeItem = true;
                }

                // An empty range (Min equal to Max) or an inverted one is reported even when it
                // overlaps nothing.
                if (themeItem.Interval.Min >= themeItem.Interval.Max)
                {
                    validThemeItem = true;
                }
                
                if (!validThemeItem) 
                    continue;

                yield return themeItem;
            }
        }

        /// <summary>
        /// http://stackoverflow.com/questions/11062709/determine-if-2-intervals-overlap-comment-on-this-elegant-solution-for-my-invest
        /// </summary>
        /// <returns>Whether the given intervals overlap</returns>
        public static bool IntervalsOverlap(Interval interval1, Interval interval2)
        {
            // All comparisons are strict, so ranges that only share an endpoint, such as [0,10]
            // and [10,20], do not overlap.
            if (interval1.Min < interval2.Max && interval2.Max < interval1.Max)
            {
                return true;
            }
            
            if (interval1.Min < interval2.Min && interval2.Min < interval1.Max)
            {
                return true;
            }

            // Identical ranges, such as [0,10] against [0,10], overlap although none of the four
            // strict checks holds for them.
            if (interval1.Min == interval2.Min && interval1.Max == interval2.Max)
            {
                return true;
            }

            if (interval2.Min < interval1.Max && interval1.Max < interval2.Max)
            {
                return true;
            }
            
            if (interval2.Min < interval1.Min && interval1.Min < interval2.Max)
            {
                return true;
            }

            // [0,10] against [5,20] matches the third check, because 5 < 10 < 20.
            return false;
        }
    }
}
