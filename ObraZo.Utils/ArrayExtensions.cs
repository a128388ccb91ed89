using System;
using System.Linq;

namespace ObraZo.Utils
{
    /// <summary>
    /// Helpers on .NET arrays.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// The length of each dimension of the array (a jagged array has one).
        /// </summary>
        public static int[] GetShape(this Array array)
        {
            return Enumerable.Range(0, array.Rank).Select(array.GetLength).ToArray();
        }
    }
}
