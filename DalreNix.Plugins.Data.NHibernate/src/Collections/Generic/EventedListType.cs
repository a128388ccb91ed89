/*
 * Tells NHibernate how to create, wrap and copy IEventedList<T> collections. Loading starts from
 * an empty PersistentEventedList, whose inner list NHibernate later gets from Instantiate(int).
 * Saving wraps the entity's own list through Wrap.
 */
using System.Collections;
using System.Collections.Generic;
using NHibernate.Collection;
using NHibernate.Engine;
using NHibernate.Persister.Collection;
using NHibernate.UserTypes;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.Data.NHibernate.Collections.Generic
{
    /// <summary>
    /// Collection type of the &lt;list&gt; mappings of IEventedList&lt;T&gt; members (collection-type
    /// attribute): the entity keeps an evented list while NHibernate follows its changes.
    /// </summary>
    public class EventedListType<T> : IUserCollectionType
    {
        public IPersistentCollection Instantiate(ISessionImplementor session, ICollectionPersister persister)
        {
            return new PersistentEventedList<T>(session);
        }

        public IPersistentCollection Wrap(ISessionImplementor session, object collection)
        {
            // The entity's collection must be an IList<T>; any other type makes the cast throw.
            return new PersistentEventedList<T>(session, (IList<T>) collection);
        }

        public IEnumerable GetElements(object collection)
        {
            return (IEnumerable) collection;
        }

        public bool Contains(object collection, object entity)
        {
            return ((IList) collection).Contains(entity);
        }

        public object IndexOf(object collection, object entity)
        {
            // Returns the position boxed, or -1 when the entity is absent.
            return ((IList) collection).IndexOf(entity);
        }

        public object ReplaceElements(object original, object target, ICollectionPersister persister, object owner, IDictionary copyCache, ISessionImplementor session)
        {
            // Empties target, then adds original's items in their order as the same references.
            // The clear and each addition go through the target's own methods, so an evented
            // target raises its events for them.
            var targetList = (IList<T>) target;
            targetList.Clear();
            foreach (var item in (IEnumerable<T>) original)
            {
                targetList.Add(item);
            }
            return target;
        }

        /// <summary>
        /// The size hint is ignored. The new EventedList&lt;T&gt; becomes the inner list that
        /// PersistentEventedList.BeforeInitialize then subscribes to.
        /// </summary>
        public object Instantiate(int anticipatedSize)
        {
            return new EventedList<T>();
        }
    }
}
