using System.Collections.Generic;

namespace ObraZo.Utils
{
    public static class ValueTypeExtensions
    {
        /// <summary>
        /// The value as a sequence of one item (e.g. one time for a filter on a time argument).
        /// </summary>
        public static IEnumerable<T> AsEnumerable<T>(this T value) where T : struct
        {
            yield return value;
        }
    }
}
