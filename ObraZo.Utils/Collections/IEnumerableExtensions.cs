using System;
using System.Collections.Generic;

namespace ObraZo.Utils.Collections
{
    /// <summary>
    /// Helpers on sequences, in the namespace that the callers of ForEach import.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
