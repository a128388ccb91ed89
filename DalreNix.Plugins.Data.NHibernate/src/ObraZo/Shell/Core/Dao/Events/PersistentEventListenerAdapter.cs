/*
 * Turns NHibernate's load, insert, update and delete events into calls on each
 * IDataAccessListener, in list order. Each call passes the entity, the event's state array and the
 * persister's property names. The state array is the one NHibernate works with, so a listener that
 * changes it in a pre-insert or pre-update changes what is written. The asynchronous handlers run
 * the same synchronous code and return tasks that are already complete.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NHibernate.Event;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events
{
    /// <summary>
    /// Hands the load, insert, update and delete events of NHibernate on to the data access
    /// listeners, in their order. A listener returning true from a pre-event vetoes the action.
    /// </summary>
    public class PersistentEventListenerAdapter : IPreLoadEventListener, IPostLoadEventListener,
                                                  IPreUpdateEventListener, IPostUpdateEventListener,
                                                  IPreInsertEventListener, IPostInsertEventListener,
                                                  IPreDeleteEventListener, IPostDeleteEventListener
    {
        public PersistentEventListenerAdapter(IList<IDataAccessListener> dataAccessListeners)
        {
            // The list is kept by reference, so listeners added to it later are called as well.
            DataAccessListeners = dataAccessListeners;
        }

        public IList<IDataAccessListener> DataAccessListeners { get; private set; }

        public void OnPreLoad(PreLoadEvent @event)
        {
            foreach (var listener in DataAccessListeners)
            {
                // State here holds the hydrated values about to be set on the entity.
                listener.OnPreLoad(@event.Entity, @event.State, @event.Persister.PropertyNames);
            }
        }

        /// <summary>
        /// The loaded state is set on the entity by now; listeners get no state.
        /// </summary>
        public void OnPostLoad(PostLoadEvent @event)
        {
            foreach (var listener in DataAccessListeners)
            {
                listener.OnPostLoad(@event.Entity, null, @event.Persister.PropertyNames);
            }
        }

        public bool OnPreUpdate(PreUpdateEvent @event)
        {
            // The listener call comes before ||, so every listener runs even after a veto. With
            // answers false, true, false, the fold gives false, true, true, and the update is
            // vetoed.
            return DataAccessListeners.Aggregate(false, (veto, l) => l.OnPreUpdate(@event.Entity, @event.State, @event.Persister.PropertyNames) || veto);
        }

        public void OnPostUpdate(PostUpdateEvent @event)
        {
            foreach (var listener in DataAccessListeners)
            {
                listener.OnPostUpdate(@event.Entity, @event.State, @event.Persister.PropertyNames);
            }
        }

        public bool OnPreInsert(PreInsertEvent @event)
        {
            return DataAccessListeners.Aggregate(false, (veto, l) => l.OnPreInsert(@event.Entity, @event.State, @event.Persister.PropertyNames) || veto);
        }

        public void OnPostInsert(PostInsertEvent @event)
        {
            foreach (var listener in DataAccessListeners)
            {
                listener.OnPostInsert(@event.Entity, @event.State, @event.Persister.PropertyNames);
            }
        }

        public bool OnPreDelete(PreDeleteEvent @event)
        {
            // Deletes hand over the state read before deletion.
            return DataAccessListeners.Aggregate(false, (veto, l) => l.OnPreDelete(@event.Entity, @event.DeletedState, @event.Persister.PropertyNames) || veto);
        }

        public void OnPostDelete(PostDeleteEvent @event)
        {
            foreach (var listener in DataAccessListeners)
            {
                listener.OnPostDelete(@event.Entity, @event.DeletedState, @event.Persister.PropertyNames);
            }
        }

        #region Asynchronous events (the repository uses the synchronous ones)

        public Task OnPreLoadAsync(PreLoadEvent @event, CancellationToken cancellationToken)
        {
            OnPreLoad(@event);
            // A completed Task<int> serves as a plain completed Task; the cancellation token is
            // never checked.
            return Task.FromResult(0);
        }

        public Task<bool> OnPreUpdateAsync(PreUpdateEvent @event, CancellationToken cancellationToken)
        {
            // The listeners have all run before this returns; the task only carries their veto.
            return Task.FromResult(OnPreUpdate(@event));
        }

        public Task OnPostUpdateAsync(PostUpdateEvent @event, CancellationToken cancellationToken)
        {
            OnPostUpdate(@event);
            return Task.FromResult(0);
        }

        public Task<bool> OnPreInsertAsync(PreInsertEvent @event, CancellationToken cancellationToken)
        {
            return Task.FromResult(OnPreInsert(@event));
        }

        public Task OnPostInsertAsync(PostInsertEvent @event, CancellationToken cancellationToken)
        {
            OnPostInsert(@event);
            return Task.FromResult(0);
        }

        public Task<bool> OnPreDeleteAsync(PreDeleteEvent @event, CancellationToken cancellationToken)
        {
            return Task.FromResult(OnPreDelete(@event));
        }

        public Task OnPostDeleteAsync(PostDeleteEvent @event, CancellationToken cancellationToken)
        {
            OnPostDelete(@event);
            return Task.FromResult(0);
        }

        #endregion
    }
}
