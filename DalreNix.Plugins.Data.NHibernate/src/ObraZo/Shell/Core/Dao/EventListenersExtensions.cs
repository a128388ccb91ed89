/*
 * Gathers every listener object registered on an NHibernate EventListeners instance into one
 * sequence with repeats removed. GetListeners wraps a lazy iterator that walks the per-event
 * listener arrays one after another, and then drops repeats. Nothing is read until the result is
 * enumerated, so arrays replaced between the call and the enumeration are seen in their new form.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate.Event;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Extension methods for EventListeners.
    /// </summary>
    public static class EventListenersExtensions
    {
        /// <summary>
        /// Gets the distinct listeners. The listeners will be  merged and duplicate listeners
        /// will be removed.
        /// </summary>
        public static IEnumerable<object> GetListeners(this EventListeners listeners)
        {
            // Distinct compares with the listeners' own equality, so one instance registered for
            // both Load and PostLoad is returned once. Two separate instances of the same class
            // both stay, unless that class overrides Equals.
            return GetNonDistinctListeners(listeners).Distinct();
        }

        /// <summary>
        /// Gets the all registered listeners of the event listeners.
        /// </summary>
        private static IEnumerable<object> GetNonDistinctListeners(EventListeners listeners)
        {
            // Each property is read only when enumeration reaches its loop. An empty array yields
            // nothing and the walk moves on to the next event type.
            foreach (var listener in listeners.AutoFlushEventListeners)
                yield return listener;
            // Every loop is the same two-line pass-through. Adding an event type means adding one
            // more loop of this form; without it, listeners registered only for that type are left
            // out of the result.
            foreach (var listener in listeners.DeleteEventListeners)
                yield return listener;
            foreach (var listener in listeners.DirtyCheckEventListeners)
                yield return listener;
            foreach (var listener in listeners.EvictEventListeners)
                yield return listener;
            foreach (var listener in listeners.FlushEntityEventListeners)
                yield return listener;
            foreach (var listener in listeners.FlushEventListeners)
                yield return listener;
            foreach (var listener in listeners.InitializeCollectionEventListeners)
                yield return listener;
            foreach (var listener in listeners.LoadEventListeners)
                yield return listener;
            foreach (var listener in listeners.LockEventListeners)
                yield return listener;
            foreach (var listener in listeners.MergeEventListeners)
                yield return listener;
            foreach (var listener in listeners.PersistEventListeners)
                yield return listener;
            foreach (var listener in listeners.PersistOnFlushEventListeners)
                yield return listener;
            // The collection pre and post hooks are listed as separate arrays. An object
            // registered under several of them is yielded once per array here and is merged only
            // later by Distinct.
            foreach (var listener in listeners.PostCollectionRecreateEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostCollectionRemoveEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostCollectionUpdateEventListeners)
                yield return listener;
            // The post-commit arrays are read separately from the plain post-delete, post-insert
            // and post-update arrays that follow. A listener placed in both appears twice in this
            // raw sequence.
            foreach (var listener in listeners.PostCommitDeleteEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostCommitInsertEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostCommitUpdateEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostDeleteEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostInsertEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostLoadEventListeners)
                yield return listener;
            foreach (var listener in listeners.PostUpdateEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreCollectionRecreateEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreCollectionRemoveEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreCollectionUpdateEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreDeleteEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreInsertEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreLoadEventListeners)
                yield return listener;
            foreach (var listener in listeners.PreUpdateEventListeners)
                yield return listener;
            foreach (var listener in listeners.RefreshEventListeners)
                yield return listener;
            foreach (var listener in listeners.ReplicateEventListeners)
                yield return listener;
            foreach (var listener in listeners.SaveEventListeners)
                yield return listener;
            foreach (var listener in listeners.SaveOrUpdateEventListeners)
                yield return listener;
            // This is the last array walked. After it the iterator ends and Distinct has seen
            // every registered entry.
            foreach (var listener in listeners.UpdateEventListeners)
                yield return listener;
        }
    }
}
