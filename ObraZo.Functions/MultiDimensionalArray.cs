/*
 * Holds values of any number of dimensions in one flat list, with a shape array and a stride array
 * that map a multi-index to a place in that list. Every change (resize, insert or remove along a
 * dimension, replace, set all) builds the new flat list first. It then raises a cancellable
 * CollectionChanging event and only then swaps in the new storage through SetStorage and raises
 * CollectionChanged, so a cancelled change leaves the array as it was. All reads go through
 * Storage or call EnsureLoaded, so a lazily read subclass fills values, shape and stride before
 * they are used. The IList members treat the array as one-dimensional and can keep it sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObraZo.Utils.Collections;

namespace ObraZo.Functions
{
    /// <summary>
    /// Values in a number of dimensions, kept as one flat row-major list (see
    /// IMultiDimensionalArray). MultiDimensionalArray&lt;T&gt; keeps them typed.
    /// </summary>
    [Serializable]
    public class MultiDimensionalArray : IMultiDimensionalArray
    {
        /// <summary>
        /// Flat values. Always replaced together with shape and stride through SetStorage, so the
        /// three stay consistent.
        /// </summary>
        private IList values;
        private int[] shape;
        /// <summary>
        /// Derived from shape in SetStorage. GetFlatIndex and Resize turn a multi-index into a flat
        /// position with it.
        /// </summary>
        private int[] stride;
        private bool fireEvents = true;

        /// <summary>
        /// An empty one-dimensional array of shape [0].
        /// </summary>
        public MultiDimensionalArray() : this(new List<object>(), new[] { 0 })
        {
        }

        /// <summary>
        /// An array over the given flat values (taken as they are, not copied).
        /// </summary>
        public MultiDimensionalArray(IList values, int[] shape)
        {
            // The value count must match the product of the shape. For example, shape [2, 3] needs
            // 6 values.
            if (MultiDimensionalArrayHelper.GetTotalLength(shape) != values.Count)
            {
                throw new ArgumentException(string.Format("{0} values do not fill an array of shape [{1}]", values.Count, string.Join(", ", shape)));
            }
            SetStorage(values, shape);
        }

        /// <summary>
        /// The backing fields of both events are not serialized, so handlers are not carried along
        /// when the array is serialized.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<MultiDimensionalArrayChangingEventArgs> CollectionChanging;

        [field: NonSerialized]
        public event EventHandler<MultiDimensionalArrayChangingEventArgs> CollectionChanged;

        #region Storage

        /// <summary>
        /// The flat values (loaded first by a lazy array).
        /// </summary>
        protected IList Storage
        {
            // Every access loads first, so a lazy subclass never hands out unread storage.
            get
            {
                EnsureLoaded();
                return values;
            }
        }

        protected void SetStorage(IList newValues, int[] newShape)
        {
            values = newValues;
            // The shape is cloned, so later changes to the caller's array cannot desynchronise it
            // from stride.
            shape = (int[]) newShape.Clone();
            stride = MultiDimensionalArrayHelper.GetStride(shape);
        }

        /// <summary>
        /// Called before the values are used; a lazily read array reads them here.
        /// </summary>
        protected virtual void EnsureLoaded()
        {
        }

        /// <summary>
        /// An empty list for flat values of the element type.
        /// </summary>
        protected virtual IList CreateStorage(int capacity)
        {
            return new List<object>(capacity);
        }

        #endregion

        #region IMultiDimensionalArray

        public virtual int Count
        {
            get { return Storage.Count; }
        }

        public int Rank
        {
            get
            {
                // Shape and stride may only be known after loading, so Rank, Shape and Stride load
                // first too.
                EnsureLoaded();
                return shape.Length;
            }
        }

        public int[] Shape
        {
            get
            {
                EnsureLoaded();
                // Returns copies so callers cannot change the internal shape or stride without
                // going through Resize.
                return (int[]) shape.Clone();
            }
            set { Resize(value); }
        }

        public int[] Stride
        {
            get
            {
                EnsureLoaded();
                return (int[]) stride.Clone();
            }
        }

        public virtual object DefaultValue { get; set; }

        public bool IsAutoSorted { get; set; }

        public bool FireEvents
        {
            get { return fireEvents; }
            set { fireEvents = value; }
        }

        public object this[int index]
        {
            // A flat index skips the per-dimension checks and goes straight to the list.
            get { return Storage[index]; }
            set { SetValueAt(index, value); }
        }

        public object this[params int[] index]
        {
            get { return Storage[GetFlatIndex(index)]; }
            set { SetValueAt(GetFlatIndex(index), value); }
        }

        public void Resize(params int[] newShape)
        {
            // Reading Storage loads a lazy array before the old shape and stride are used.
            var oldValues = Storage;
            var oldShape = shape;
            var newValues = CreateStorage(MultiDimensionalArrayHelper.GetTotalLength(newShape));
            var sameRank = oldShape.Length == newShape.Length;
            var index = new int[newShape.Length];
            var hasPlaces = MultiDimensionalArrayHelper.GetTotalLength(newShape) > 0;
            // Walks every multi-index of the new shape from the first one. When the new shape has
            // no places, the loop never runs and the new storage stays empty.
            while (hasPlaces)
            {
                // A value is kept only when the rank is unchanged and the index fits inside the
                // old shape; all other places get DefaultValue. For example, [2, 2] resized to [3,
                // 1] keeps (0,0) and (1,0) and fills (2,0) with DefaultValue, while any change of
                // rank fills every place with DefaultValue. The && stops IsWithin from being
                // called on indices of a different rank.
                newValues.Add(sameRank && IsWithin(index, oldShape) ? oldValues[MultiDimensionalArrayHelper.GetIndex(index, stride)] : DefaultValue);
                hasPlaces = MultiDimensionalArrayHelper.IncrementIndex(index, newShape);
            }

            var args = new MultiDimensionalArrayChangingEventArgs { Action = NotifyCollectionChangeAction.Reset, Index = -1, Shape = (int[]) newShape.Clone() };
            // The new values are already built, so a cancelling handler leaves the storage, shape
            // and stride untouched.
            if (!OnCollectionChanging(args))
            {
                return;
            }
            SetStorage(newValues, newShape);
            OnCollectionChanged(args);
        }

        public void InsertAt(int dimension, int index, int length, IList valuesToInsert)
        {
            var oldValues = Storage;
            // A zero or negative length does nothing and raises no events. Storage was read first,
            // so a lazy array is still loaded.
            if (length <= 0)
            {
                return;
            }

            int outer, inner;
            // The flat list is viewed as outer blocks, each holding oldLength slices of inner
            // values along the dimension.
            GetBlockSizes(dimension, out outer, out inner);
            var oldLength = shape[dimension];
            // An index equal to the current length is allowed and appends at the end of the
            // dimension.
            if (index < 0 || index > oldLength)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var inserted = CreateStorage(outer * length * inner);
            for (var k = 0; k < outer * length * inner; k++)
            {
                // The inserted values are repeated cyclically to fill the new slices. For example,
                // with values a, b and four slots the result is a, b, a, b. A null or empty list
                // fills the slots with DefaultValue.
                inserted.Add(valuesToInsert != null && valuesToInsert.Count > 0 ? valuesToInsert[k % valuesToInsert.Count] : DefaultValue);
            }

            var newShape = (int[]) shape.Clone();
            newShape[dimension] += length;
            var args = new MultiDimensionalArrayChangingEventArgs
                           {
                               Action = NotifyCollectionChangeAction.Add,
                               Index = index,
                               Dimension = dimension,
                               Length = length,
                               Items = inserted,
                               Item = inserted.Count > 0 ? inserted[0] : null,
                               Shape = newShape
                           };
            if (!OnCollectionChanging(args))
            {
                return;
            }

            var newValues = CreateStorage(oldValues.Count + inserted.Count);
            // Each outer block is rebuilt as: old slices before index, then the inserted slices,
            // then the remaining old slices. For example, shape [2, 3] with dimension 1, index 1
            // and length 2 gives outer 2 and inner 1. Each row then takes 1 old value, 2 new
            // values and 2 old values, which yields shape [2, 5] with 10 values.
            for (var o = 0; o < outer; o++)
            {
                var block = o * oldLength * inner;
                CopyRange(oldValues, block, index * inner, newValues);
                CopyRange(inserted, o * length * inner, length * inner, newValues);
                CopyRange(oldValues, block + index * inner, (oldLength - index) * inner, newValues);
            }
            SetStorage(newValues, newShape);
            OnCollectionChanged(args);
        }

        public void RemoveAt(int dimension, int index, int length)
        {
            var oldValues = Storage;
            if (length <= 0)
            {
                return;
            }

            int outer, inner;
            GetBlockSizes(dimension, out outer, out inner);
            var oldLength = shape[dimension];
            // The whole range must lie inside the dimension. For example, with length 4 the values
            // index 1 and length 3 pass, while index 2 and length 3 throw.
            if (index < 0 || index + length > oldLength)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var removed = CreateStorage(outer * length * inner);
            var newValues = CreateStorage(oldValues.Count - outer * length * inner);
            // Splits each outer block into kept and removed slices before the event is raised, so
            // handlers see the removed values in Items.
            for (var o = 0; o < outer; o++)
            {
                var block = o * oldLength * inner;
                CopyRange(oldValues, block, index * inner, newValues);
                CopyRange(oldValues, block + index * inner, length * inner, removed);
                CopyRange(oldValues, block + (index + length) * inner, (oldLength - index - length) * inner, newValues);
            }

            var newShape = (int[]) shape.Clone();
            newShape[dimension] -= length;
            var args = new MultiDimensionalArrayChangingEventArgs
                           {
                               Action = NotifyCollectionChangeAction.Remove,
                               Index = index,
                               Dimension = dimension,
                               Length = length,
                               Items = removed,
                               Item = removed.Count > 0 ? removed[0] : null,
                               Shape = newShape
                           };
            if (!OnCollectionChanging(args))
            {
                return;
            }
            SetStorage(newValues, newShape);
            OnCollectionChanged(args);
        }

        public void SetValues(IList newValues)
        {
            // A one-dimensional array takes the new count as its length. A higher-rank array keeps
            // its shape, so the count must equal its total length.
            var newShape = Rank == 1 ? new[] { newValues.Count } : Shape;
            if (MultiDimensionalArrayHelper.GetTotalLength(newShape) != newValues.Count)
            {
                throw new ArgumentException(string.Format("{0} values do not fill an array of shape [{1}]", newValues.Count, string.Join(", ", newShape)));
            }

            // The values are copied into new storage, so later changes to the given list do not
            // reach this array.
            var storage = CreateStorage(newValues.Count);
            foreach (var value in newValues)
            {
                storage.Add(value);
            }

            var args = new MultiDimensionalArrayChangingEventArgs { Action = NotifyCollectionChangeAction.Reset, Index = -1, Items = storage, Shape = newShape };
            if (!OnCollectionChanging(args))
            {
                return;
            }
            SetStorage(storage, newShape);
            OnCollectionChanged(args);
        }

        public virtual object Clone()
        {
            EnsureLoaded();
            // MemberwiseClone carries DefaultValue, IsAutoSorted and FireEvents over. Clearing the
            // events keeps handlers on the original from being called for changes to the clone.
            var clone = (MultiDimensionalArray) MemberwiseClone();
            clone.CollectionChanging = null;
            clone.CollectionChanged = null;
            // The clone gets its own list, so changing either array does not affect the other.
            // SetStorage also gives it its own shape and stride arrays.
            var storage = CreateStorage(values.Count);
            foreach (var value in values)
            {
                storage.Add(value);
            }
            clone.SetStorage(storage, shape);
            return clone;
        }

        #endregion

        #region IList

        /// <summary>
        /// Adds a value to a one-dimensional array: at its sorted place when IsAutoSorted, else at
        /// the end. Returns the index.
        /// </summary>
        public int Add(object value)
        {
            ThrowIfNotOneDimensional();
            // With auto-sorting, FindSortedIndex returns the first place whose value is not
            // smaller, so the new value goes before any equal values.
            var index = IsAutoSorted ? FindSortedIndex(value, -1) : Count;
            InsertAt(0, index, 1, new[] { value });
            return index;
        }

        public void Insert(int index, object value)
        {
            // An auto-sorted array ignores the requested index and puts the value at its sorted
            // place.
            if (IsAutoSorted)
            {
                Add(value);
                return;
            }
            ThrowIfNotOneDimensional();
            InsertAt(0, index, 1, new[] { value });
        }

        public void Remove(object value)
        {
            var index = IndexOf(value);
            if (index >= 0)
            {
                // This goes through the one-dimensional RemoveAt, so removing from a higher-rank
                // array throws NotSupportedException.
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index)
        {
            ThrowIfNotOneDimensional();
            RemoveAt(0, index, 1);
        }

        /// <summary>
        /// Removes all values: a one-dimensional array becomes empty, a multi-dimensional one gets
        /// length 0 in every dimension.
        /// </summary>
        public void Clear()
        {
            if (Rank != 1)
            {
                // new int[Rank] is all zeros, so every dimension gets length 0 while the rank is
                // kept.
                Resize(new int[Rank]);
                return;
            }
            // An already empty one-dimensional array raises no events.
            if (Count > 0)
            {
                RemoveAt(0, 0, Count);
            }
        }

        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        /// <summary>
        /// An auto-sorted array is searched binary.
        /// </summary>
        public int IndexOf(object value)
        {
            var list = Storage;
            if (IsAutoSorted && shape.Length == 1 && value is IComparable)
            {
                try
                {
                    var index = FindSortedIndex(value, -1);
                    // The binary search finds the first place not smaller than the value. The
                    // value is found only when the element there is equal to it.
                    return index < list.Count && Equals(list[index], value) ? index : -1;
                }
                catch (ArgumentException)
                {
                    // values of another type: searched one by one below
                }
            }
            return list.IndexOf(value);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public void CopyTo(Array array, int index)
        {
            Storage.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return Storage.GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            var list = Storage;
            var texts = new List<string>();
            // Shows at most the first 10 values and appends ", ..." when there are more.
            for (var i = 0; i < list.Count && i < 10; i++)
            {
                texts.Add(Convert.ToString(list[i]));
            }
            return "[" + string.Join(", ", texts.ToArray()) + (list.Count > 10 ? ", ..." : "") + "]";
        }

        #region Helpers

        /// <summary>
        /// Replaces a value; in an auto-sorted array the value moves to its sorted place (the event
        /// then has the old place as OldIndex).
        /// </summary>
        private void SetValueAt(int index, object value)
        {
            var list = Storage;
            var oldValue = list[index];
            // Only a one-dimensional auto-sorted array moves the value. Higher-rank arrays replace
            // it in place.
            var newIndex = IsAutoSorted && shape.Length == 1 ? FindSortedIndex(value, index) : index;
            var args = new MultiDimensionalArrayChangingEventArgs
                           {
                               Action = NotifyCollectionChangeAction.Replace,
                               Index = newIndex,
                               OldIndex = index,
                               Item = value,
                               OldItem = oldValue,
                               Items = new[] { value },
                               Shape = (int[]) shape.Clone()
                           };
            if (!OnCollectionChanging(args))
            {
                return;
            }
            if (newIndex == index)
            {
                list[index] = value;
            }
            else
            {
                // The list is changed in place rather than rebuilt. Removing first shifts later
                // values down, which is why FindSortedIndex corrects the target place for
                // skipIndex.
                list.RemoveAt(index);
                list.Insert(newIndex, value);
            }
            OnCollectionChanged(args);
        }

        /// <summary>
        /// The first place in the sorted values (without the one at skipIndex) whose value is not
        /// smaller than the given value.
        /// </summary>
        private int FindSortedIndex(object value, int skipIndex)
        {
            var list = Storage;
            var low = 0;
            var high = list.Count;
            while (low < high)
            {
                var middle = (low + high) / 2;
                // Comparer.Default may throw ArgumentException for values of unlike types. IndexOf
                // catches that, but Add and SetValueAt do not.
                if (Comparer.Default.Compare(list[middle], value) < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            // The search ran over the list still holding the value at skipIndex. A place after it
            // moves down by one once that value is removed. For example, list [1, 3, 5] with
            // element 0 set to 4: the search gives 2, which is returned as 1, and [3, 5] then
            // becomes [3, 4, 5].
            return skipIndex >= 0 && low > skipIndex ? low - 1 : low;
        }

        private int GetFlatIndex(int[] index)
        {
            EnsureLoaded();
            // The number of indices must equal the rank; otherwise an ArgumentException is thrown.
            // Each index must also lie within its dimension, or an IndexOutOfRangeException is
            // thrown.
            if (index.Length != shape.Length)
            {
                throw new ArgumentException(string.Format("An index of rank {0} is given for an array of rank {1}", index.Length, shape.Length));
            }
            for (var i = 0; i < index.Length; i++)
            {
                if (index[i] < 0 || index[i] >= shape[i])
                {
                    throw new IndexOutOfRangeException();
                }
            }
            return MultiDimensionalArrayHelper.GetIndex(index, stride);
        }

        /// <summary>
        /// The array seen as [outer, length of the dimension, inner].
        /// </summary>
        private void GetBlockSizes(int dimension, out int outer, out int inner)
        {
            // Outer is the product of the lengths before the dimension, inner the product of the
            // lengths after it. For example, shape [2, 3, 4] with dimension 1 gives outer 2 and
            // inner 4.
            outer = 1;
            inner = 1;
            for (var i = 0; i < shape.Length; i++)
            {
                if (i < dimension)
                {
                    outer *= shape[i];
                }
                else if (i > dimension)
                {
                    inner *= shape[i];
                }
            }
        }

        private static void CopyRange(IList source, int start, int count, IList target)
        {
            // Appends count values from start onwards. A count of 0 adds nothing.
            for (var i = start; i < start + count; i++)
            {
                target.Add(source[i]);
            }
        }

        private static bool IsWithin(int[] index, int[] shape)
        {
            // Each entry is compared only against the upper bound of its dimension, over the
            // length of index, so both arrays must have the same rank.
            for (var i = 0; i < index.Length; i++)
            {
                if (index[i] >= shape[i])
                {
                    return false;
                }
            }
            return true;
        }

        private void ThrowIfNotOneDimensional()
        {
            if (Rank != 1)
            {
                throw new NotSupportedException("Values can be added to or removed from a one-dimensional array only; use InsertAt or RemoveAt");
            }
        }

        /// <summary>
        /// Returns false when a handler cancelled the change.
        /// </summary>
        private bool OnCollectionChanging(MultiDimensionalArrayChangingEventArgs args)
        {
            // With events off no handler runs. The result still depends only on args.Cancel.
            if (fireEvents && CollectionChanging != null)
            {
                CollectionChanging(this, args);
            }
            return !args.Cancel;
        }

        private void OnCollectionChanged(MultiDimensionalArrayChangingEventArgs args)
        {
            if (fireEvents && CollectionChanged != null)
            {
                CollectionChanged(this, args);
            }
        }

        #endregion
    }
}
