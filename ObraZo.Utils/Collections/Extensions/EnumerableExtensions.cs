using System;
using System.Collections.Generic;

namespace ObraZo.Utils.Collections.Extensions
{
    /// <summary>
    /// Helpers on sequences and lists.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Adds the items at the end of the collection in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
