/*
 * Puts NHibernate's persistent generic list around an evented list and re-raises that list's
 * collection and property events from itself. The inner list comes either from the constructor or,
 * on loading, from BeforeInitialize. Both call Subscribe, which moves the handlers to the current
 * inner list. The two flags are kept here and passed to the inner list whenever they are set.
 * Subscribe carries SkipChildItemEventBubbling over to a newly followed list, but not HasParent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using NHibernate.Collection.Generic;
using NHibernate.Engine;
using NHibernate.Persister.Collection;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.Data.NHibernate.Collections.Generic
{
    /// <summary>
    /// The persistent form of an evented list: NHibernate's list around an evented list, passing
    /// on the events of that list with itself as sender (and the events its items bubble as they
    /// come).
    /// </summary>
    public class PersistentEventedList<T> : PersistentGenericList<T>, IEventedList<T>
    {
        /// <summary>
        /// The inner list whose events are forwarded. It is null until a list is wrapped or loaded,
        /// and also when the inner list is not evented.
        /// </summary>
        private IEventedList<T> subscribedList;
        private bool skipChildItemEventBubbling;
        private bool hasParent;

        /// <summary>
        /// Used for loading: the list stays empty and unsubscribed until BeforeInitialize creates
        /// its inner list.
        /// </summary>
        public PersistentEventedList(ISessionImplementor session) : base(session)
        {
        }

        public PersistentEventedList(ISessionImplementor session, IList<T> list) : base(session, list)
        {
            Subscribe();
        }

        public event NotifyCollectionChangingEventHandler CollectionChanging;
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool SkipChildItemEventBubbling
        {
            get { return skipChildItemEventBubbling; }
            set
            {
                // Stored even when there is no inner list yet, so Subscribe can apply it to a list
                // followed later.
                skipChildItemEventBubbling = value;
                if (subscribedList != null)
                {
                    subscribedList.SkipChildItemEventBubbling = value;
                }
            }
        }

        public bool HasParent
        {
            get { return hasParent; }
            set
            {
                hasParent = value;
                if (subscribedList != null)
                {
                    subscribedList.HasParent = value;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void AddRange(IEnumerable<T> enumerable)
        {
            // Calls this list's Add for each item, so NHibernate tracks every item and each one
            // raises its own events. An empty sequence changes nothing.
            foreach (var item in enumerable)
            {
                Add(item);
            }
        }

        public override void BeforeInitialize(ICollectionPersister persister, int anticipatedSize)
        {
            // The base call sets WrappedList to a new inner list, which Subscribe needs to find.
            // With EventedListType, that list comes from its Instantiate(int).
            base.BeforeInitialize(persister, anticipatedSize);
            Subscribe();
        }

        /// <summary>
        /// Follows the evented list NHibernate keeps the items in (set when wrapping a list or
        /// before loading one).
        /// </summary>
        private void Subscribe()
        {
            var list = WrappedList as IEventedList<T>;
            // Calling again with the same inner list does nothing, so the handlers are never
            // attached twice.
            if (ReferenceEquals(list, subscribedList))
            {
                return;
            }
            // Handlers are taken off the old list first. A replaced list then no longer forwards
            // events and no longer holds a reference to this wrapper.
            if (subscribedList != null)
            {
                subscribedList.CollectionChanging -= ListCollectionChanging;
                subscribedList.CollectionChanged -= ListCollectionChanged;
                subscribedList.PropertyChanging -= ListPropertyChanging;
                subscribedList.PropertyChanged -= ListPropertyChanged;
            }
            subscribedList = list;
            if (subscribedList != null)
            {
                // A true already set on the inner list is kept. For example, true here and false
                // there gives true, and false here and true there also gives true.
                subscribedList.SkipChildItemEventBubbling = skipChildItemEventBubbling || subscribedList.SkipChildItemEventBubbling;
                subscribedList.CollectionChanging += ListCollectionChanging;
                subscribedList.CollectionChanged += ListCollectionChanged;
                subscribedList.PropertyChanging += ListPropertyChanging;
                subscribedList.PropertyChanged += ListPropertyChanged;
            }
        }

        private object GetSender(object sender)
        {
            // Only events raised by the inner list itself get this wrapper as sender. Events
            // bubbled up from items keep the item as sender.
            return ReferenceEquals(sender, subscribedList) ? this : sender;
        }

        private void ListCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // With no subscriber, the event is dropped.
            if (CollectionChanging != null)
            {
                CollectionChanging(GetSender(sender), e);
            }
        }

        private void ListCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(GetSender(sender), e);
            }
        }

        private void ListPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(GetSender(sender), e);
            }
        }

        private void ListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(GetSender(sender), e);
            }
        }
    }
}
