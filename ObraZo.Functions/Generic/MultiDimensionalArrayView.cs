/*
 * Gives a view over another multi-dimensional array a typed face for T. The typed members cast to
 * or from T and hand the work to the MultiDimensionalArrayView base. CreateStorage supplies
 * List<T> storage, which CopyTo and GetEnumerator cast to the generic interfaces.
 */
using System.Collections;
using System.Collections.Generic;

namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A view (see MultiDimensionalArrayView) with values of type T.
    /// </summary>
    public class MultiDimensionalArrayView<T> : MultiDimensionalArrayView, IMultiDimensionalArray<T>
    {
        /// <summary>
        /// The view works on the parent's values through the base class.
        /// </summary>
        public MultiDimensionalArrayView(IMultiDimensionalArray parent) : base(parent)
        {
        }

        public override object DefaultValue
        {
            // Returns default(T) when no default has been set.
            get { return base.DefaultValue ?? default(T); }
            set { base.DefaultValue = value; }
        }

        protected override IList CreateStorage(int capacity)
        {
            return new List<T>(capacity);
        }

        public new T this[int index]
        {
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
        /// Removes only the first match. When the item is absent it returns false without changing
        /// anything.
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
