/*
 * Gives the untyped multi-dimensional array base a typed face for values of type T. Every typed
 * member casts to or from T and hands the work to the base class. CreateStorage supplies a
 * List<T>, and CopyTo and GetEnumerator cast Storage to the generic collection interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A multi-dimensional array of values of type T (see IMultiDimensionalArray).
    /// </summary>
    [Serializable]
    public class MultiDimensionalArray<T> : MultiDimensionalArray, IMultiDimensionalArray<T>
    {
        /// <summary>
        /// Starts empty, with one dimension of length zero.
        /// </summary>
        public MultiDimensionalArray() : this(new List<T>(), new[] { 0 })
        {
        }

        /// <summary>
        /// An array of the shape filled with default(T).
        /// </summary>
        public MultiDimensionalArray(int[] shape) : this(Enumerable.Repeat(default(T), MultiDimensionalArrayHelper.GetTotalLength(shape)).ToList(), shape)
        {
        }

        /// <summary>
        /// A List&lt;T&gt; argument goes to the base as it is and is not copied. Any other list is
        /// first copied into a new List&lt;T&gt;.
        /// </summary>
        public MultiDimensionalArray(IList<T> values, int[] shape) : base(values as List<T> ?? new List<T>(values), shape)
        {
        }

        /// <summary>
        /// default(T) when not set.
        /// </summary>
        public override object DefaultValue
        {
            // When no default has been set on the base, this falls back to default(T), which is 0
            // for int and null for reference types.
            get { return base.DefaultValue ?? default(T); }
            set { base.DefaultValue = value; }
        }

        protected override IList CreateStorage(int capacity)
        {
            return new List<T>(capacity);
        }

        public new T this[int index]
        {
            // The cast throws when the stored value is not a T, for example null when T is a value
            // type.
            get { return (T) base[index]; }
            set { base[index] = value; }
        }

        public new T this[params int[] index]
        {
            get { return (T) base[index]; }
            set { base[index] = value; }
        }

        public void Add(T item)
        {
            base.Add(item);
        }

        public void Insert(int index, T item)
        {
            base.Insert(index, item);
        }

        /// <summary>
        /// Removes only the first match that IndexOf finds. When the item is absent it returns
        /// false and changes nothing.
        /// </summary>
        public bool Remove(T item)
        {
            var index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public bool Contains(T item)
        {
            return base.Contains(item);
        }

        public int IndexOf(T item)
        {
            return base.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            ((ICollection<T>) Storage).CopyTo(array, arrayIndex);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>) Storage).GetEnumerator();
        }
    }
}
