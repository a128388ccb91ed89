/*
 * Wraps a List<T> so that every add, insert, replace and remove goes one way: a cancellable
 * CollectionChanging call, then the change to the inner list together with Subscribe or
 * Unsubscribe of the item, then CollectionChanged with the same args object. Subscribe hooks each
 * item's property and collection events to private handlers that re-raise them on this list when
 * bubbling is allowed. Which instances are followed is decided by looking into the inner list
 * itself, so where the subscribe call falls relative to the list change matters in every mutating
 * method. Reads and the non-generic IList members pass through to the inner list or the typed
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Utils.Aop;

namespace ObraZo.Utils.Collections.Generic
{
    /// <summary>
    /// A list that raises CollectionChanging (cancellable) before and CollectionChanged after each
    /// item added, removed or replaced. Clear removes the items one by one from the end. The
    /// property and collection changes of the items are passed on with the item as sender,
    /// unless SkipChildItemEventBubbling is set or EventSettings.BubblingEnabled is off; items in
    /// the list get HasParent.
    /// </summary>
    [Serializable]
    public class EventedList<T> : IEventedList<T>
    {
        /// <summary>
        /// Holds the items; every change to it is made after CollectionChanging and before
        /// CollectionChanged, and Subscribe and Unsubscribe search it to count occurrences of an
        /// instance.
        /// </summary>
        private readonly List<T> list;

        /// <summary>
        /// Handler delegates for item events, created together on the first Subscribe and reused so
        /// that -= removes the very delegates that += added; they are not serialized, so they are
        /// null again after deserialization.
        /// </summary>
        [NonSerialized] private PropertyChangingEventHandler itemPropertyChanging;
        [NonSerialized] private PropertyChangedEventHandler itemPropertyChanged;
        [NonSerialized] private NotifyCollectionChangingEventHandler itemCollectionChanging;
        [NonSerialized] private NotifyCollectionChangedEventHandler itemCollectionChanged;

        public EventedList()
        {
            list = new List<T>();
        }

        /// <summary>
        /// A list holding the given items; no collection events are raised for them.
        /// </summary>
        public EventedList(IEnumerable<T> items) : this()
        {
            // Subscribe runs before Add so ContainsReference does not find the item yet; an
            // instance given twice is subscribed once.
            foreach (var item in items)
            {
                Subscribe(item);
                list.Add(item);
            }
        }

        [field: NonSerialized]
        public event NotifyCollectionChangingEventHandler CollectionChanging;

        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public bool SkipChildItemEventBubbling { get; set; }

        public bool HasParent { get; set; }

        #region IList<T>

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return list[index]; }
            set
            {
                var oldItem = list[index];
                // The same args object goes to both events, so what a Changing handler sees is
                // what the Changed handler gets.
                var args = new NotifyCollectionChangingEventArgs(NotifyCollectionChangeAction.Replace, value, index, index) { OldItem = oldItem };
                if (!OnCollectionChanging(args))
                {
                    return;
                }
                // Subscribe before the store and Unsubscribe after it: if value is the same
                // instance as oldItem, or sits elsewhere in the list, ContainsReference finds it
                // and the call skips, so the item keeps its handlers and HasParent.
                Subscribe(value);
                list[index] = value;
                Unsubscribe(oldItem);
                OnCollectionChanged(args);
            }
        }

        public void Add(T item)
        {
            Insert(list.Count, item);
        }

        public void AddRange(IEnumerable<T> enumerable)
        {
            // Each item gets its own pair of events; a cancelled item is skipped and the rest are
            // still added.
            foreach (var item in enumerable)
            {
                Add(item);
            }
        }

        public void Insert(int index, T item)
        {
            var args = new NotifyCollectionChangingEventArgs(NotifyCollectionChangeAction.Add, item, index, -1);
            if (!OnCollectionChanging(args))
            {
                return;
            }
            Subscribe(item);
            list.Insert(index, item);
            OnCollectionChanged(args);
        }

        /// <summary>
        /// False when the item is not in the list or the removal was cancelled.
        /// </summary>
        public bool Remove(T item)
        {
            // Only the first equal item is removed, found by Equals rather than by reference.
            var index = list.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            return RemoveItemAt(index);
        }

        public void RemoveAt(int index)
        {
            RemoveItemAt(index);
        }

        public void Clear()
        {
            // Removing from the end leaves the indexes of the remaining items unchanged; each
            // removal raises its own events and may be cancelled, so the list need not be empty
            // afterwards.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                // A handler may have removed items meanwhile, so an index past the end is skipped
                // instead of read.
                if (i < list.Count)
                {
                    RemoveItemAt(i);
                }
            }
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        private bool RemoveItemAt(int index)
        {
            var item = list[index];
            var args = new NotifyCollectionChangingEventArgs(NotifyCollectionChangeAction.Remove, item, index, -1);
            if (!OnCollectionChanging(args))
            {
                return false;
            }
            // The item is taken out before Unsubscribe so ContainsReference only finds other
            // occurrences of that instance; e.g. with A at indexes 0 and 2, removing index 0
            // leaves A at 1, so A keeps its handlers and HasParent stays true.
            list.RemoveAt(index);
            Unsubscribe(item);
            OnCollectionChanged(args);
            return true;
        }

        #endregion

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T) value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection) list).SyncRoot; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            Add((T) value);
            return list.Count - 1;
        }

        bool IList.Contains(object value)
        {
            // Null or a value of another type is reported as absent instead of failing the cast.
            return value is T && Contains((T) value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T) value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T) value);
        }

        void IList.Remove(object value)
        {
            if (value is T)
            {
                Remove((T) value);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection) list).CopyTo(array, index);
        }

        #endregion

        #region Events

        /// <summary>
        /// Returns false when a handler cancelled the change.
        /// </summary>
        private bool OnCollectionChanging(NotifyCollectionChangingEventArgs args)
        {
            // Handlers refuse a change by setting args.Cancel; with no handler the change always
            // goes ahead.
            if (CollectionChanging != null)
            {
                CollectionChanging(this, args);
            }
            return !args.Cancel;
        }

        private void OnCollectionChanged(NotifyCollectionChangingEventArgs args)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, args);
            }
        }

        private bool BubblingAllowed
        {
            // Both switches are read on every item event, so changing either one takes effect at
            // once.
            get { return EventSettings.BubblingEnabled && !SkipChildItemEventBubbling; }
        }

        private void ItemPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // The item stays the sender, so listeners of this list can tell which item changed;
            // the list's own PropertyChanging is raised only from here.
            if (BubblingAllowed && PropertyChanging != null)
            {
                PropertyChanging(sender, e);
            }
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BubblingAllowed && PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        private void ItemCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // The item's args object is passed on unchanged, so a Cancel set by a listener of this
            // list is set on the item's own args.
            if (BubblingAllowed && CollectionChanging != null)
            {
                CollectionChanging(sender, e);
            }
        }

        private void ItemCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (BubblingAllowed && CollectionChanged != null)
            {
                CollectionChanged(sender, e);
            }
        }

        /// <summary>
        /// Follows the events of an item entering the list; an item held twice is followed once.
        /// </summary>
        private void Subscribe(T item)
        {
            // Boxing to object lets null and value types be told apart for any T; null and
            // value-type items are never followed.
            object value = item;
            // Callers put the item into the list only after this call, so a reference found here
            // means the instance is already followed.
            if (value == null || value.GetType().IsValueType || ContainsReference(value))
            {
                return;
            }

            if (itemPropertyChanged == null)
            {
                itemPropertyChanging = ItemPropertyChanging;
                itemPropertyChanged = ItemPropertyChanged;
                itemCollectionChanging = ItemCollectionChanging;
                itemCollectionChanged = ItemCollectionChanged;
            }

            var propertyChanging = value as INotifyPropertyChanging;
            if (propertyChanging != null)
            {
                propertyChanging.PropertyChanging += itemPropertyChanging;
            }
            var propertyChanged = value as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged += itemPropertyChanged;
            }
            var collectionChanging = value as INotifyCollectionChanging;
            if (collectionChanging != null)
            {
                collectionChanging.CollectionChanging += itemCollectionChanging;
            }
            var collectionChanged = value as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged += itemCollectionChanged;
            }
            var notifyPropertyChange = value as INotifyPropertyChange;
            if (notifyPropertyChange != null)
            {
                notifyPropertyChange.HasParent = true;
            }
        }

        /// <summary>
        /// Lets go of an item that left the list (and is not in it another time).
        /// </summary>
        private void Unsubscribe(T item)
        {
            object value = item;
            // Callers take the item out before this call, so a reference still found means another
            // occurrence remains and keeps the handlers; with no delegates created yet there is
            // nothing to remove.
            if (value == null || value.GetType().IsValueType || ContainsReference(value) || itemPropertyChanged == null)
            {
                return;
            }

            var propertyChanging = value as INotifyPropertyChanging;
            if (propertyChanging != null)
            {
                propertyChanging.PropertyChanging -= itemPropertyChanging;
            }
            var propertyChanged = value as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged -= itemPropertyChanged;
            }
            var collectionChanging = value as INotifyCollectionChanging;
            if (collectionChanging != null)
            {
                collectionChanging.CollectionChanging -= itemCollectionChanging;
            }
            var collectionChanged = value as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= itemCollectionChanged;
            }
            var notifyPropertyChange = value as INotifyPropertyChange;
            if (notifyPropertyChange != null)
            {
                notifyPropertyChange.HasParent = false;
            }
        }

        private bool ContainsReference(object value)
        {
            // Compares by reference, not Equals, so two equal but distinct items are each
            // followed.
            return list.Exists(x => ReferenceEquals(x, value));
        }

        #endregion
    }
}
