using System;
using System.Collections;

namespace ObraZo.Functions
{
    /// <summary>
    /// Values in a number of dimensions (Shape), stored row-major: the flat index of [i, j] in a
    /// shape [n, m] is i * m + j (Stride [m, 1]). The IList members work on the flat values;
    /// adding and removing as a list is possible when the array has one dimension, and then keeps
    /// the values sorted when IsAutoSorted. Every change raises CollectionChanging (cancellable)
    /// and CollectionChanged, unless FireEvents is off.
    /// </summary>
    public interface IMultiDimensionalArray : IList, ICloneable
    {
        event EventHandler<MultiDimensionalArrayChangingEventArgs> CollectionChanging;

        event EventHandler<MultiDimensionalArrayChangingEventArgs> CollectionChanged;

        int Rank { get; }

        /// <summary>
        /// The length of each dimension; setting resizes.
        /// </summary>
        int[] Shape { get; set; }

        int[] Stride { get; }

        /// <summary>
        /// The value of places added by Resize and InsertAt.
        /// </summary>
        object DefaultValue { get; set; }

        /// <summary>
        /// Keeps a one-dimensional array sorted: Add and Insert put a value at its sorted place,
        /// and a value replaced through the indexer moves to its sorted place.
        /// </summary>
        bool IsAutoSorted { get; set; }

        bool FireEvents { get; set; }

        /// <summary>
        /// The value at a flat index (declared again so it is chosen over the index of rank one).
        /// </summary>
        new object this[int index] { get; set; }

        object this[params int[] index] { get; set; }

        /// <summary>
        /// Changes the shape; values at indexes in both shapes stay, new places get DefaultValue.
        /// </summary>
        void Resize(params int[] newShape);

        /// <summary>
        /// Inserts length places at index along the dimension, filled with the values (row-major
        /// over the inserted block; DefaultValue when null).
        /// </summary>
        void InsertAt(int dimension, int index, int length, IList values);

        /// <summary>
        /// Removes length places at index along the dimension.
        /// </summary>
        void RemoveAt(int dimension, int index, int length);

        /// <summary>
        /// Replaces all values; a one-dimensional array takes the length of the values.
        /// </summary>
        void SetValues(IList values);
    }
}
