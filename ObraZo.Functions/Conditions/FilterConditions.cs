using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions.Filters;

namespace ObraZo.Functions.Conditions
{
    /// <summary>
    /// The conditions filters put on the values of a variable, as the indexes they select.
    /// </summary>
    internal static class FilterConditions
    {
        /// <summary>
        /// The indexes (ascending, each once) of the values of the variable that every filter on it
        /// selects; null when no filter is on the variable. Values a value filter names that the
        /// variable does not hold select nothing.
        /// </summary>
        public static IList<int> GetSelectedIndexes(IVariable variable, IMultiDimensionalArray values, IEnumerable<IVariableFilter> filters)
        {
            var root = Function.GetRoot(variable);
            IEnumerable<int> selected = null;
            foreach (var filter in filters)
            {
                if (filter == null || !ReferenceEquals(Function.GetRoot(filter.Variable), root))
                {
                    continue;
                }
                var indexes = GetIndexes(filter, values, root.ValueType).ToList();
                selected = selected == null ? indexes : selected.Intersect(indexes).ToList();
            }
            return selected == null ? null : selected.Distinct().OrderBy(i => i).ToList();
        }

        private static IEnumerable<int> GetIndexes(IVariableFilter filter, IMultiDimensionalArray values, Type valueType)
        {
            var count = values.Count;

            var valueFilter = filter as IVariableValueFilter;
            if (valueFilter != null)
            {
                return valueFilter.Values.Cast<object>()
                                  .Select(v => values.IndexOf(Function.ConvertValue(v, valueType)))
                                  .Where(i => i >= 0);
            }

            var rangeFilter = filter as VariableIndexRangeFilter;
            if (rangeFilter != null)
            {
                return GetRange(rangeFilter.MinIndex, rangeFilter.MaxIndex, 1, count);
            }

            var rangesFilter = filter as VariableIndexRangesFilter;
            if (rangesFilter != null)
            {
                return rangesFilter.IndexRanges.SelectMany(r => GetRange(Math.Min(r.First, r.Second), Math.Max(r.First, r.Second), 1, count));
            }

            var aggregationFilter = filter as VariableAggregationFilter;
            if (aggregationFilter != null)
            {
                return GetRange(aggregationFilter.MinIndex, aggregationFilter.MaxIndex, Math.Max(1, aggregationFilter.StepSize), count);
            }

            throw new NotSupportedException(string.Format("Filter {0} is not supported", filter.GetType().Name));
        }

        private static IEnumerable<int> GetRange(int minIndex, int maxIndex, int step, int count)
        {
            for (var i = Math.Max(0, minIndex); i <= maxIndex && i < count; i += step)
            {
                yield return i;
            }
        }
    }
}
