using System;

namespace ObraZo.Utils
{
    /// <summary>
    /// Comparisons of values that only know they are IComparable.
    /// </summary>
    public static class ComparableExtensions
    {
        public static bool IsSmaller(this IComparable value, IComparable other)
        {
            return value.CompareTo(other) < 0;
        }

        public static bool IsBigger(this IComparable value, IComparable other)
        {
            return value.CompareTo(other) > 0;
        }
    }
}
