/*
 * Adds to LegacyLoaderInjector three persister properties and the asynchronous persister
 * operations. Each one hands its call to actualPersister and returns that persister's value or
 * task as it is, without awaiting it. Results, exceptions and cancellation all come from the
 * wrapped persister. Only HydrateAsync changes an argument on the way.
 */
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Persister.Entity;
using NHibernate.Tuple.Entity;

namespace DalreNix.Plugins.Data.NHibernate
{
    /// <summary>
    /// The persister members NHibernate 5 added (the asynchronous forms and a few properties),
    /// passed on to the wrapped persister like the others.
    /// </summary>
    public abstract partial class LegacyLoaderInjector
    {
        public EntityMode EntityMode { get { return actualPersister.EntityMode; } }

        public IEntityTuplizer EntityTuplizer { get { return actualPersister.EntityTuplizer; } }

        public string[] JoinColumnNames { get { return actualPersister.JoinColumnNames; } }

        /// <summary>
        /// The caller's rootLoadable is never passed on. Whatever persister NHibernate hands in,
        /// hydration runs with the wrapped persister in its place.
        /// </summary>
        public Task<object[]> HydrateAsync(DbDataReader rs, object id, object obj, ILoadable rootLoadable, string[][] suffixedPropertyColumns, bool allProperties, ISessionImplementor session, CancellationToken cancellationToken)
        {
            // as Hydrate: the wrapped persister is the root loadable
            return actualPersister.HydrateAsync(rs, id, obj, actualPersister, suffixedPropertyColumns, allProperties, session, cancellationToken);
        }

        public Task DeleteAsync(object id, object version, object obj, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.DeleteAsync(id, version, obj, session, cancellationToken);
        }

        /// <summary>
        /// Compares currentState with previousState property by property and gives the indexes of
        /// the properties that differ.
        /// </summary>
        public Task<int[]> FindDirtyAsync(object[] currentState, object[] previousState, object entity, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.FindDirtyAsync(currentState, previousState, entity, session, cancellationToken);
        }

        public Task<int[]> FindModifiedAsync(object[] old, object[] current, object entity, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.FindModifiedAsync(old, current, entity, session, cancellationToken);
        }

        /// <summary>
        /// Gives the new version value after raising it in the database.
        /// </summary>
        public Task<object> ForceVersionIncrementAsync(object id, object currentVersion, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.ForceVersionIncrementAsync(id, currentVersion, session, cancellationToken);
        }

        public Task<object> GetCurrentVersionAsync(object id, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.GetCurrentVersionAsync(id, session, cancellationToken);
        }

        /// <summary>
        /// Gives the property values as now stored in the database for id.
        /// </summary>
        public Task<object[]> GetDatabaseSnapshotAsync(object id, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.GetDatabaseSnapshotAsync(id, session, cancellationToken);
        }

        public Task<object[]> GetNaturalIdentifierSnapshotAsync(object id, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.GetNaturalIdentifierSnapshotAsync(id, session, cancellationToken);
        }

        public Task InsertAsync(object id, object[] fields, object obj, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.InsertAsync(id, fields, obj, session, cancellationToken);
        }

        /// <summary>
        /// This overload takes no id. The wrapped persister generates one, and the task's result is
        /// that id.
        /// </summary>
        public Task<object> InsertAsync(object[] fields, object obj, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.InsertAsync(fields, obj, session, cancellationToken);
        }

        /// <summary>
        /// The nullable result lets the wrapped persister answer that it cannot tell.
        /// </summary>
        public Task<bool?> IsTransientAsync(object obj, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.IsTransientAsync(obj, session, cancellationToken);
        }

        public Task<object> LoadAsync(object id, object optionalObject, LockMode lockMode, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.LoadAsync(id, optionalObject, lockMode, session, cancellationToken);
        }

        public Task LockAsync(object id, object version, object obj, LockMode lockMode, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.LockAsync(id, version, obj, lockMode, session, cancellationToken);
        }

        public Task ProcessInsertGeneratedPropertiesAsync(object id, object entity, object[] state, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.ProcessInsertGeneratedPropertiesAsync(id, entity, state, session, cancellationToken);
        }

        public Task ProcessUpdateGeneratedPropertiesAsync(object id, object entity, object[] state, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.ProcessUpdateGeneratedPropertiesAsync(id, entity, state, session, cancellationToken);
        }

        /// <summary>
        /// dirtyFields holds the indexes of the properties to write. oldFields and oldVersion are
        /// the values read before, and rowId is the row identifier where the database has one.
        /// </summary>
        public Task UpdateAsync(object id, object[] fields, int[] dirtyFields, bool hasDirtyCollection, object[] oldFields, object oldVersion, object obj, object rowId, ISessionImplementor session, CancellationToken cancellationToken)
        {
            return actualPersister.UpdateAsync(id, fields, dirtyFields, hasDirtyCollection, oldFields, oldVersion, obj, rowId, session, cancellationToken);
        }
    }
}
