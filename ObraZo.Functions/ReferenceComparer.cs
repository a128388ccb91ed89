using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ObraZo.Functions
{
    /// <summary>
    /// Compares objects by reference, for dictionaries keyed by functions and arrays.
    /// </summary>
    [Serializable]
    internal class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
