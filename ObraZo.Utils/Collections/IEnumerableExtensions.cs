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

        /// <summary>
        /// Removes every item of the collection that matches the predicate.
        /// </summary>
        public static void RemoveAllWhere<T>(this ICollection<T> source, Func<T, bool> predicate)
        {
            foreach (var item in new List<T>(source))
            {
                if (predicate(item))
                {
                    source.Remove(item);
                }
            }
        }
    }
}
