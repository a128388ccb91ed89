/*
 * Presents a source evented list as a list of wrapper objects, one per source item, each exposing
 * its source item through Source. Wrappers come from the supplied factory or, if none is given,
 * from TWrapperType's constructor that takes the source item, called through reflection. Writes
 * through the wrapper list update both lists, with updatingSourceList set so that the source's
 * CollectionChanged echo is ignored. Direct changes to the source are mirrored by inserting,
 * removing or replacing wrappers, and the internal wrapper list's events are forwarded with their
 * original sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// Keeps a proxy list of specific type in the underlying evented list. --> cfr. FilteredList implementation
    /// When items are added/removed to any proxy the original list will also be updated.
    /// 
    /// The items in the project wide list are of type TSourceType, while the items in the proxy list are of type TWrapperType
    /// simular to a filterwrapperlist
    /// 
    /// </summary>
    public class EventedWrapperList<TSourceType, TWrapperType> : IEventedList<TWrapperType>
        where TSourceType : class
        where TWrapperType : class, IWrapper<TSourceType>
    {
        /// <summary>
        /// The handlers treat a position in this list as the same position in sourceList: Insert
        /// and the source Add and Replace cases use one index for both.
        /// </summary>
        private readonly EventedList<TWrapperType> wrapperList;
        private readonly IEventedList<TSourceType> sourceList;
        private readonly Func<TSourceType, TWrapperType> wrapperCreator;
        /// <summary>
        /// True during this class's own writes to the source, so OnSourceListCollectionChanged
        /// skips the echo.
        /// </summary>
        private bool updatingSourceList = false;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event NotifyCollectionChangingEventHandler CollectionChanging;
        
        public bool SkipChildItemEventBubbling { get; set; }

        public EventedWrapperList(IEventedList<TSourceType> sourceList, Func<TSourceType, TWrapperType> wrapperCreator)
        {
            this.sourceList = sourceList;
            // The source subscription is made before the wrappers are built.
            sourceList.CollectionChanged += OnSourceListCollectionChanged;
            this.wrapperCreator = wrapperCreator ?? ReflectedWrapperCreator;
            // Builds one wrapper per source item, in source order.
            wrapperList = new EventedList<TWrapperType>(sourceList.Select(source => this.wrapperCreator(source)));
            wrapperList.CollectionChanging += OnCollectionChanging;
            wrapperList.CollectionChanged += OnCollectionChanged;
            wrapperList.PropertyChanging += OnPropertyChanging;
            wrapperList.PropertyChanged += OnPropertyChanged;
        }

        public IEnumerator<TWrapperType> GetEnumerator()
        {
            return wrapperList.GetEnumerator();
        }

        public void Add(TWrapperType item)
        {
            // A wrapper without a source item is rejected before either list changes.
            if (item.Source == null)
            {
                throw new NullReferenceException("Source of wrapper equals null");
            }
            wrapperList.Add(item);
            // The source is appended inside the guard so that its Add event does not create a
            // second wrapper for the same item.
            updatingSourceList = true;
            sourceList.Add(item.Source);
            updatingSourceList = false;
        }

        public void AddRange(IEnumerable<TWrapperType> enumerable)
        {
            foreach (var item in enumerable)
            {
                Add(item);
            }
        }

        public bool Contains(TWrapperType item)
        {
            return wrapperList.Contains(item);
        }

        public int IndexOf(TWrapperType item)
        {
            return wrapperList.IndexOf(item);
        }

        public void Insert(int index, TWrapperType item)
        {
            wrapperList.Insert(index, item);
            updatingSourceList = true;
            sourceList.Insert(index, item.Source);
            updatingSourceList = false;
        }

        public bool Remove(TWrapperType item)
        {
            // Source removal comes first; if the source did not hold the item, the wrapper stays
            // and false is returned.
            bool hasBeenRemoved = RemoveFromSourceList(item);
            if (!hasBeenRemoved)
            {
                return false;
            }
            return wrapperList.Remove(item);
        }

        public void CopyTo(TWrapperType[] array, int arrayIndex)
        {
            wrapperList.CopyTo(array, arrayIndex);
        }

        public TWrapperType this[int index]
        {
            get
            {
                return wrapperList[index];
            }
            set
            {
                // Finds the current wrapper's source item in the source and replaces it with
                // value.Source; value itself is not stored, because the source handler builds a
                // fresh wrapper through wrapperCreator.
                IList<TSourceType> sweetList = sourceList;
                int sourceIndex = sweetList.IndexOf(wrapperList[index].Source);
                sweetList[sourceIndex] = value.Source;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return wrapperList.GetEnumerator();
        }

        public int Add(object value)
        {
            Add((TWrapperType)value);
            return 0; //not used see http://msdn.microsoft.com/en-us/library/system.collections.ilist.add.aspx
        }

        public bool Contains(object value)
        {
            return Contains((TWrapperType)value);
        }

        public void Clear()
        {
            // Each source item is removed inside the loop, and wrapperList is cleared once
            // afterwards so its enumeration is not disturbed.
            foreach (var item in wrapperList)
            {
                RemoveFromSourceList(item);
            }
            wrapperList.Clear();
        }

        public int IndexOf(object value)
        {
            return IndexOf((TWrapperType)value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (TWrapperType)value);
        }

        public void Remove(object value)
        {
            Remove((TWrapperType)value);
        }

        public void CopyTo(Array array, int index)
        {
            var typedArray = array as TWrapperType[];
            // If the array is not a TWrapperType[], the items are copied one by one.
            if (typedArray == null)
            {
                for (int i = 0; i < wrapperList.Count; i++)
                {
                    array.SetValue(wrapperList[i], index + i);
                }
                return;
            }
            CopyTo(typedArray, index);
        }

        public int Count
        {
            get
            {
                return wrapperList.Count;
            }
        }
        #pragma warning disable 67
        /// <summary>
        /// Never assigned, so SyncRoot stays null and IsSynchronized false.
        /// </summary>
        public object SyncRoot { get; private set; }

        public bool IsSynchronized { get; private set; }

        public bool IsReadOnly
        {
            get
            {
                IList<TSourceType> sweetList = sourceList;
                return sweetList.IsReadOnly;
            }
        }

        public bool IsFixedSize { get { return false; } }
        #pragma warning restore 67

        public void RemoveAt(int index)
        {
            // The source removal uses the wrapper while it is still at that index.
            RemoveFromSourceList(wrapperList[index]);
            wrapperList.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get
            {
                return wrapperList[index];
            }
            set
            {
                this[index] = (TWrapperType)value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        private void OnSourceListCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            Func<TWrapperType, bool> wrapperWithSourceItem;
            TWrapperType itemToBeReplaced;
            int indexItemToBeReplaced;
            var item = e.Item as TSourceType;
            // Items of another type and echoes of this class's own writes are ignored.
            if (item == null || updatingSourceList)
            {
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    // The new wrapper takes the source's index, keeping positions aligned.
                    wrapperList.Insert(e.Index, wrapperCreator(item));
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // Matches on Equals of the source item: when the source removes x, the first
                    // wrapper whose Source equals x is removed.
                    wrapperWithSourceItem = w => w.Source.Equals(item);
                    var wrapperToBeRemoved = wrapperList.Where(wrapperWithSourceItem).FirstOrDefault();
                    wrapperList.Remove(wrapperToBeRemoved);
                    break;
                case NotifyCollectionChangeAction.Replace:
                    // The old wrapper at the event index is discarded and a new wrapper for the
                    // incoming item takes its place.
                    itemToBeReplaced = wrapperList[e.Index]; 
                    indexItemToBeReplaced = wrapperList.IndexOf(itemToBeReplaced);
                    wrapperList[indexItemToBeReplaced] = wrapperCreator(item);
                    break;
                default:
                    // Any other action is rejected with an exception.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Passes the original sender through, so subscribers see the internal wrapper list, not
        /// this object.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(sender, e);
            }
        }

        private void OnCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (CollectionChanging != null)
            {
                CollectionChanging(sender, e);
            }
        } 

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        private void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(sender, e);
            }
        }

        private static TWrapperType ReflectedWrapperCreator(TSourceType source)
        {
            // Needs a public constructor of TWrapperType taking the source item; otherwise
            // Activator throws at run time.
            return (TWrapperType)(Activator.CreateInstance(typeof(TWrapperType), source));
        }

        private bool RemoveFromSourceList(TWrapperType item)
        {
            // Guards the source removal so the echo is not handled again.
            updatingSourceList = true;
            bool removeResult = sourceList.Remove(item.Source);
            updatingSourceList = false;
            return removeResult;
        }

        /// <summary>
        /// Only detaches handlers; the wrappers and the source list are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (sourceList != null)
            {
                sourceList.CollectionChanged -= OnSourceListCollectionChanged;
            }
            if (wrapperList != null)
            {
                wrapperList.CollectionChanging -= OnCollectionChanging;
                wrapperList.CollectionChanged -= OnCollectionChanged;
                wrapperList.PropertyChanging -= OnPropertyChanging;
                wrapperList.PropertyChanged -= OnPropertyChanged;
            }
        }
        
        bool INotifyPropertyChange.HasParent { get; set; }
    }
}
