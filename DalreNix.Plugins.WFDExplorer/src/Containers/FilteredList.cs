/*
 * Keeps a local EventedList of the source list's items that pass a predicate, and keeps the two
 * lists in step in both directions. Writes through this view (Add, Insert, Remove, RemoveAt,
 * Clear) change the local list and also the source, with updatingSourceList set around the source
 * call so that the source's own change event is ignored. Changes made directly on the source
 * arrive in two steps: SourceListCollectionChanging records the source count and any replaced
 * item, and SourceListCollectionChanged uses that record to decide how to update the view.
 * Optional AddAction and RemoveAction callbacks are invoked as items enter or leave the view, with
 * a flag that is true for adds and removes made by the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Reflection;

namespace DalreNix.Plugins.WFDExplorer.Containers
{
    /// <summary>
    /// FilteredList does filtering based on a filterFunction.
    /// </summary>
    public class FilteredList<TSourceType> : IEventedList<TSourceType> 
        where TSourceType : class
    {
        /// <summary>
        /// Source count captured just before a source change; afterwards it tells a real add or
        /// remove apart from a notification that left the count unchanged.
        /// </summary>
        private int changingCount;
        /// <summary>
        /// True while this class writes to the source itself, so the echo of that write is not
        /// added to or removed from the view a second time.
        /// </summary>
        private bool updatingSourceList;
        /// <summary>
        /// Item reported by a Replace changing event; ReplaceSourceItem reads it and then clears
        /// it.
        /// </summary>
        private TSourceType replacedItem;

        private readonly Func<TSourceType, bool> filterFunction;
        private readonly EventedList<TSourceType> list;
        private readonly IEventedList<TSourceType> sourceList;

        public event NotifyCollectionChangingEventHandler CollectionChanging;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public FilteredList(IEventedList<TSourceType> sourceList, Func<TSourceType, bool> filterFunction)
        {
            this.sourceList = sourceList;
            this.filterFunction = filterFunction;

            // With a null filter every source item is copied; the filter only decides initial
            // content and which incoming source items are taken.
            list = filterFunction != null ?
                new EventedList<TSourceType>(sourceList.Where<TSourceType>(filterFunction).ToList()) :
                new EventedList<TSourceType>(sourceList.ToList());

            // Both source events are needed, because the changing handler stores the state that
            // the changed handler compares against.
            sourceList.CollectionChanging += SourceListCollectionChanging;
            sourceList.CollectionChanged += SourceListCollectionChanged;
            // Property notifications of the local list are re-raised with this view as sender.
            list.PropertyChanging += OnPropertyChanging;
            list.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Each callback receives the item and whether the source made the change; a null callback
        /// is skipped.
        /// </summary>
        public Action<TSourceType, bool> AddAction { get; set; }
        public Action<TSourceType, bool> RemoveAction { get; set; }

        public bool SkipChildItemEventBubbling{ get; set; }

        #region IEventedList implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void AddRange(IEnumerable<TSourceType> enumerable)
        {
            foreach (var item in enumerable)
            {
                Add(item);
            }
        }

        public int Add(object value)
        {
            Add((TSourceType)value);
            return 0;
        }

        public bool Contains(object value)
        {
            return Contains((TSourceType)value);
        }

        public void Clear()
        {
            // Every item is removed from the source inside the loop, but the local list is emptied
            // only once, after the loop, so the enumeration of list is not disturbed.
            foreach(var item in list)
            {
                RemoveFromSourceList(item);
                DoRemoveAction( item, false );
            }

            list.Clear();
        }

        public int IndexOf(object value)
        {
            return IndexOf((TSourceType)value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (TSourceType) value);
        }

        /// <summary>
        /// Removes a value from the collection. Value must pass filter condition
        /// </summary>
        public void Remove(object value)
        {
            Remove((TSourceType)value);
        }

        public void CopyTo(Array array, int index)
        {
            // Arrays of another element type are filled one element at a time through SetValue,
            // starting at index.
            var typedArray = array as TSourceType[];
            if (typedArray == null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    array.SetValue(list[i], index + i);
                }
                return;
            }
            CopyTo(typedArray, index);
        }

        public int Count => list.Count;

        public object SyncRoot
        {
            get { return null; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Read-only state comes from the source, since every write goes through to it.
        /// </summary>
        public bool IsReadOnly => ((ICollection<TSourceType>)sourceList).IsReadOnly;

        public bool IsFixedSize
        {
            get { return false; }
        }

        public void RemoveAt(int index)
        {
            // The source removal and the callback come first, while list[index] still refers to
            // the item being removed.
            RemoveFromSourceList(list[index]);
            DoRemoveAction(list[index], false);
            
            list.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return list[index]; }
            set { this[index] = (TSourceType)value; }
        }

        public IEnumerator<TSourceType> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void Add(TSourceType item)
        {
            // An item failing the filter would end up in the source but not in this view, so it is
            // rejected before either list changes.
            if (!filterFunction(item))
            {
                throw new ArgumentException("Item doesn't pass the filter");
            }

            list.Add(item);
            AddToSourceList(item);
            DoAddAction(item, false);
        }

        /// <summary>
        /// Check if the item in the list
        /// </summary>
        public bool Contains(TSourceType item)
        {
            return list.Contains(item);
        }

        public void CopyTo(TSourceType[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Remove an item from the collection.
        /// </summary>
        public bool Remove(TSourceType item)
        {
            if (!filterFunction(item))
            {
                throw new ArgumentException("Item isn't in list.");
            }

            // The source decides the outcome: if it does not hold the item, no callback fires, the
            // local list is left as it is, and false is returned.
            var removedFromSourceList = RemoveFromSourceList(item);
            if(removedFromSourceList)
            {
                DoRemoveAction(item, false);
            }

            return removedFromSourceList && list.Remove(item);
        }
        

        public int IndexOf(TSourceType item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, TSourceType item)
        {
            if (!filterFunction(item))
            {
                throw new ArgumentException("Item doesn't pass the filter.");
            }
            // The index applies to the view only; the source receives the item through Add, so its
            // position there can differ.
            list.Insert( index, item );
            AddToSourceList(item);
            DoAddAction(item, false);
        }

        /// <summary>
        /// Gets or sets an item from the collection.
        /// </summary>
        public TSourceType this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                // Maps the view position to the source position of the same item and writes there;
                // the view then follows through the source event handlers. Example: view [b, d]
                // over source [a, b, c, d]; this[1] = x finds d at source index 3 and replaces it.
                int sourceIndex = sourceList.IndexOf(list[index]);
                ((IList<TSourceType>)sourceList)[sourceIndex] = value;
            }
        }

        public void Dispose()
        {
            // Callbacks are cleared even when there is no source to detach from.
            AddAction = null;
            RemoveAction = null;

            if (sourceList == null) return;
            
            sourceList.CollectionChanged -= SourceListCollectionChanged;
            sourceList.CollectionChanging -= SourceListCollectionChanging;
            list.PropertyChanged -= OnPropertyChanged;
            list.PropertyChanging -= OnPropertyChanging;
        }

        private void DoAddAction(TSourceType item, bool addedBySource)
        {
            if(AddAction == null)
            {
                return;
            }
            else
            {
                AddAction(item, addedBySource);
            }
        }

        private void DoRemoveAction(TSourceType item, bool removedBySource)
        {
            if(RemoveAction == null)
            {
                return;
            }
            else
            {
                RemoveAction(item, removedBySource);
            }
        }
        #endregion

        #region INotifyPropertyChange implementation
#pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
#pragma warning restore 67

        private void OnPropertyChanging( object sender, PropertyChangingEventArgs e )
        {
            if(PropertyChanging != null)
            {
                PropertyChanging( this, e);
            }
        }

        private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if(PropertyChanged != null)
            {
                PropertyChanged( this, e );
            }
        }

        private void OnCollectionChanged( NotifyCollectionChangingEventArgs notifyCollectionChangingEventArgs )
        {
            if(CollectionChanged != null)
            {
                // The index is recomputed against the view, because the index in the shared list
                // does not carry over.
                int newIndex = IndexOf(notifyCollectionChangingEventArgs.Item);
                // The action and item are kept from the source event; only the index is replaced.
                NotifyCollectionChangingEventArgs eventArgs = new NotifyCollectionChangingEventArgs(notifyCollectionChangingEventArgs.Action, notifyCollectionChangingEventArgs.Item, newIndex, 0);
                CollectionChanged( this, eventArgs );
            }
        }
        #endregion

        #region INotifyCollectionChange implementation
        /// <summary>
        /// On collection of sourcelist changing, remembers the count and the replaced item.
        /// </summary>
        private void SourceListCollectionChanging( object sender, NotifyCollectionChangingEventArgs e )
        {
            // Snapshot taken before the source applies its change.
            changingCount = ((ICollection<TSourceType>)sourceList).Count;
            replacedItem = (e.Action == NotifyCollectionChangeAction.Replace)?e.Item as TSourceType : null;
        }

        private void SourceListCollectionChanged( object sender, NotifyCollectionChangingEventArgs e )
        {
            TSourceType item = e.Item as TSourceType;
            
            if(updatingSourceList) return;
            
            // Same count and no recorded Replace means the list did not change in size or content,
            // so the notification is forwarded as PropertyChanged, named by the sender's ToString,
            // instead of as a collection change.
            if( (changingCount == ((ICollection<TSourceType>)sourceList).Count) && (replacedItem == null) )
            {
                OnPropertyChanged(item, new PropertyChangedEventArgs(sender.ToString()));
                return;
            }
            switch(e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    // Null items and items failing the filter are ignored; a null filter accepts
                    // every item.
                    if (item == null || (filterFunction != null && !filterFunction(item))) return;
                    list.Add(item);
                    DoAddAction(item, true);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    if (item == null || (filterFunction != null && !filterFunction(item))) return;
                    // The view index is read before removal so the event can report where the item
                    // was; this case returns early because OnCollectionChanged would look the item
                    // up after it is gone.
                    var removedIndex = list.IndexOf(item);
                    list.Remove(item);
                    DoRemoveAction(item, true);
                    if (CollectionChanged != null)
                    {
                        CollectionChanged(this, new NotifyCollectionChangingEventArgs(e.Action, e.Item, removedIndex, 0));
                    }
                    return;
                case NotifyCollectionChangeAction.Replace:
                    // After the replacement, control falls through to OnCollectionChanged, which
                    // reports the new item's index in the view.
                    ReplaceSourceItem(item);
                    break;
            }
            OnCollectionChanged(e);
        }

        /// <summary>
        /// Four cases, from whether the replaced item is in the view and whether the new one
        /// passes: both, it is swapped in place at the same index; old only, it is dropped; new
        /// only, it is appended at the end; neither, nothing changes.
        /// </summary>
        private void ReplaceSourceItem(TSourceType item)
        {
            int oldItemIndex = list.IndexOf(replacedItem);
            bool oldItemExists = oldItemIndex != -1;
            bool newItemPassesFilter = item != null && (filterFunction == null || filterFunction(item));

            if(oldItemExists)
            {
                DoRemoveAction(replacedItem, false);

                if(newItemPassesFilter)
                {
                    list[oldItemIndex] = item;
                    DoAddAction(item, false);
                }
                else
                {
                    list.Remove(list[oldItemIndex]);
                }
            }
            else if(newItemPassesFilter)
            {
                list.Add(item);
                DoAddAction(item, false);
            }
            
            replacedItem = null;
        }

        /// <summary>
        /// Wraps a source removal in the updatingSourceList guard and returns whether the source
        /// held the item.
        /// </summary>
        private bool RemoveFromSourceList(TSourceType item)
        {
            updatingSourceList = true;
            var result = sourceList.Remove(item);
            updatingSourceList = false;
            return result;
        }

        private void AddToSourceList(TSourceType item)
        {
            updatingSourceList = true;
            sourceList.Add(item);
            updatingSourceList = false;
        }
        #endregion

        bool INotifyPropertyChange.HasParent { get; set; }
    }
}
