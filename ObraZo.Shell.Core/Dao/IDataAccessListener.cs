using System;

namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Follows the objects a project repository loads and saves. Each repository gets its own
    /// clone of a registered listener.
    /// </summary>
    public interface IDataAccessListener : ICloneable
    {
        IProjectRepository ProjectRepository { get; set; }

        /// <summary>
        /// Called before the loaded state of an entity is set on it.
        /// </summary>
        void OnPreLoad(object entity, object[] loadedState, string[] propertyNames);

        void OnPostLoad(object entity, object[] state, string[] propertyNames);

        /// <summary>
        /// Called before an update is written; true vetoes the update.
        /// </summary>
        bool OnPreUpdate(object entity, object[] state, string[] propertyNames);

        /// <summary>
        /// Called before an insert is written; true vetoes the insert.
        /// </summary>
        bool OnPreInsert(object entity, object[] state, string[] propertyNames);

        void OnPostUpdate(object entity, object[] state, string[] propertyNames);

        void OnPostInsert(object entity, object[] state, string[] propertyNames);

        /// <summary>
        /// Called before a delete is written; true vetoes the delete.
        /// </summary>
        bool OnPreDelete(object entity, object[] deletedState, string[] propertyNames);

        void OnPostDelete(object entity, object[] deletedState, string[] propertyNames);
    }
}
