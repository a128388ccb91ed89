using System.Collections.Generic;

namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A multi-dimensional array of values of type T. The members that IList and IList&lt;T&gt;
    /// both have are declared once more here, so they can be called without a cast.
    /// </summary>
    public interface IMultiDimensionalArray<T> : IMultiDimensionalArray, IList<T>
    {
        new int Count { get; }

        new bool IsReadOnly { get; }

        new T this[int index] { get; set; }

        new T this[params int[] index] { get; set; }

        new void Clear();

        new void RemoveAt(int index);
    }
}
