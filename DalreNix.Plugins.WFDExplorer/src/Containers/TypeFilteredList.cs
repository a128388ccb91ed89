/*
 * Presents the items of a source evented list that are of the narrower type TFilteredType as a
 * list of their own, and keeps the two lists in step in both directions. The constructor copies
 * the matching source items into a private EventedList and subscribes to the source. Items added
 * or removed through this wrapper are written into both lists. Changes raised by the source are
 * mirrored by SourceListCollectionChanged. The updatingSourceList flag is set around every write
 * to the source, so the handler ignores events caused by the wrapper's own changes, and AddAction
 * and RemoveAction hear which side started each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.Containers
{
    /// <summary>
    /// Filtered list from TSourceType to TFilteredType. However TFilteredType can be base class of TSourceType which
    /// does not allow using IList. This is a special, less powerfull implementation of IList which does not allow
    /// adding and removal of base class instances not of type TFilteredType. 
    /// </summary>
    /// <typeparam name="TSourceType">Needs to TFilteredType</typeparam>
    /// <typeparam name="TFilteredType">Concrete type</typeparam>
    public class TypeFilteredList<TSourceType, TFilteredType> : IList, IEventedList<TFilteredType> where TFilteredType : class, TSourceType
    {
        /// <summary>
        /// True only while this class is writing to the source list, and
        /// SourceListCollectionChanged returns early while it is set. Without it, Add(x) would put
        /// x in the filtered list, and if the source raised its Add event, the handler would add x
        /// a second time.
        /// </summary>
        private bool updatingSourceList;

        /// <summary>
        /// Subscribes before copying, so the filtered list starts with the source's TFilteredType
        /// items in source order. Property events of the inner list are relayed with the inner list
        /// still given as sender.
        /// </summary>
        public TypeFilteredList(IEventedList<TSourceType> sourceList)
        {
            this.sourceList = sourceList;
            sourceList.CollectionChanged += SourceListCollectionChanged;
            var eventedList = new EventedList<TFilteredType>(sourceList.OfType<TFilteredType>());
            eventedList.PropertyChanging += (s, e) => { if (PropertyChanging != null) PropertyChanging(s, e); };
            eventedList.PropertyChanged += (s, e) => { if (PropertyChanged != null) PropertyChanged(s, e); };
            list = eventedList;
        }

        public bool SkipChildItemEventBubbling { get; set; }

        /// <summary>
        /// Rewrites the index to the item's position in the filtered list, not in the source. It is
        /// reached only after a source Add, when the item is already appended. For example, with
        /// source [a, b] where only b matches, adding a matching c reports index 1 rather than 2.
        /// </summary>
        private void OnCollectionChanged(
            NotifyCollectionChangingEventArgs notifyCollectionChangingEventArgs)
        {
            if (CollectionChanged != null)
            {
                // list is member containing the filtered values
                int index = IndexOf(notifyCollectionChangingEventArgs.Item);

                var args = new NotifyCollectionChangingEventArgs(
                    notifyCollectionChangingEventArgs.Action, notifyCollectionChangingEventArgs.Item, index, 0);

                CollectionChanged(this, args);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void AddRange(IEnumerable<TFilteredType> enumerable)
        {
            foreach (var i in enumerable)
            {
                Add(i);
            }
        }

        /// <summary>
        /// Like the other object-taking IList members here, this casts, so a value of another
        /// TSourceType subtype throws InvalidCastException.
        /// </summary>
        public int Add(object value)
        {
            Add((TFilteredType)value);
            return 0;
        }

        public bool Contains(object value)
        {
            return Contains((TFilteredType)value);
        }

        /// <summary>
        /// Each item leaves the source and is reported to RemoveAction before the filtered list is
        /// emptied in one call. The list is not changed during the loop because the handler ignores
        /// the guarded source removals.
        /// </summary>
        public void Clear()
        {
            foreach (var item in list)
            {
                RemoveFromSourceList(item);
                DoRemoveAction(item, false);
            }
            list.Clear();
        }

        public int IndexOf(object value)
        {
            return IndexOf((TFilteredType)value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (TFilteredType)value);
        }

        public void Remove(object value)
        {
            Remove((TFilteredType) value);
        }

        /// <summary>
        /// Arrays of another element type, such as object[], are filled one element at a time with
        /// SetValue from index onward.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            if (!(array is TFilteredType[]))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    array.SetValue(list[i], index + i);
                }
                return;
            }
            CopyTo((array as TFilteredType[]), index);
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// SyncRoot, IsSynchronized and IsFixedSize all throw NotSupportedException when read
        /// through IList.
        /// </summary>
        public object SyncRoot
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsSynchronized
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsReadOnly
        {
            get { return sourceList.IsReadOnly; }
        }

        public bool IsFixedSize { get { throw new NotSupportedException(); } }

        public event NotifyCollectionChangingEventHandler CollectionChanging;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        bool INotifyPropertyChange.HasParent { get; set; }

        /// <summary>
        /// The item is read before its index is removed. It leaves the source and is reported to
        /// RemoveAction first.
        /// </summary>
        public void RemoveAt(int index)
        {
            RemoveFromSourceList(list[index]);
            DoRemoveAction(list[index], false);
            list.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return list[index]; }
            set { this[index] = (TFilteredType) value; }
        }

        public IEnumerator<TFilteredType> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #region IList<TFilteredType>

        public void Add(TFilteredType item)
        {
            list.Add(item);
            AddToSourceList(item);
            DoAddAction(item, false);
        }

        public bool Contains(TFilteredType item)
        {
            return list.Contains(item);
        }

        public void CopyTo(TFilteredType[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public bool Remove(TFilteredType item)
        {
            // The source is tried first. If it did not hold the item, RemoveAction is skipped, &&
            // never evaluates list.Remove, and the item stays in the filtered list.
            var success = RemoveFromSourceList(item);
            if(success)
            {
                DoRemoveAction(item, false);
            }

            // Successfull if succesfull removed from source list and succesfull removed from local list
            return success && list.Remove(item);
        }

        public int IndexOf(TFilteredType item)
        {
            return list.IndexOf(item);
        }

        /// <summary>
        /// Only the filtered list honours index. The source gets the item appended at its end, so
        /// the two orders can differ.
        /// </summary>
        public void Insert(int index, TFilteredType item)
        {
            list.Insert(index, item);
            AddToSourceList(item);
            DoAddAction(item, false);
        }

        public TFilteredType this[int index]
        {
            get { return list[index]; }
            set
            {
                // The old value's source position is found before anything changes. The new value
                // is then written to that same source position, so both lists replace in place.
                var oldValue = list[index];
                var sourceListIndex = sourceList.IndexOf(oldValue);

                DoRemoveAction(oldValue, false);
                list[index] = value;

                updatingSourceList = true;
                sourceList[sourceListIndex] = value;
                updatingSourceList = false;

                DoAddAction(list[index],false);
            }
        }

        #endregion

        /// <summary>
        /// After this call, source changes no longer reach the filtered list.
        /// </summary>
        public void Dispose()
        {
            AddAction = null;
            RemoveAction = null;
            if (sourceList == null)
            {
                return;
            }
            sourceList.CollectionChanged -= SourceListCollectionChanged;
        }

        /// <summary>
        /// Each callback gets the item and true when the change came from the source list, or false
        /// when it was made through this wrapper.
        /// </summary>
        public Action<TSourceType, bool> AddAction { get; set; }
        public Action<TSourceType, bool> RemoveAction { get; set; }

        private IList<TFilteredType> list;
        private readonly IEventedList<TSourceType> sourceList;


        private void DoAddAction(TSourceType item, bool addedBySource)
        {
            if (AddAction == null)
            {
                return;
            }
            AddAction(item, addedBySource);
        }

        private void DoRemoveAction(TSourceType item, bool removedBySource)
        {
            if (RemoveAction == null)
            {
                return;
            }
            RemoveAction(item, removedBySource);
        }

        private void SourceListCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Null items and items not of TFilteredType are ignored.
            var addedElement = e.Item as TFilteredType;
            if (addedElement == null || updatingSourceList)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    list.Add(addedElement);
                    DoAddAction(addedElement, true);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // The index is taken before removal and the method returns early, so
                    // CollectionChanged reports where the item was. OnCollectionChanged would look
                    // the item up after removal and get -1.
                    var removedIndex = list.IndexOf(addedElement);
                    list.Remove(addedElement);
                    DoRemoveAction(addedElement, true);
                    if (CollectionChanged != null)
                    {
                        CollectionChanged(this, new NotifyCollectionChangingEventArgs(e.Action, e.Item, removedIndex, 0));
                    }
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            OnCollectionChanged(e);
        }

        private bool RemoveFromSourceList(TFilteredType item)
        {
            updatingSourceList = true;
            var success = sourceList.Remove(item);
            updatingSourceList = false;
            return success;
        }

        private void AddToSourceList(TFilteredType item)
        {
            updatingSourceList = true;
            sourceList.Add(item);
            updatingSourceList = false;
        }
    }
}
