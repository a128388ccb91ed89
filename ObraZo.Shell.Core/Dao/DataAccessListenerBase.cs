using System;

namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Base of the listeners that follow the objects a project repository loads; each repository
    /// gets its own clone.
    /// </summary>
    public abstract class DataAccessListenerBase : IDataAccessListener, ICloneable
    {
        public IProjectRepository ProjectRepository { get; set; }

        /// <summary>
        /// Called before the repository loads the state of an entity.
        /// </summary>
        public virtual void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
        }

        public virtual void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
        }

        public virtual bool OnPreUpdate(object entity, object[] state, string[] propertyNames)
        {
            return false;
        }

        public virtual bool OnPreInsert(object entity, object[] state, string[] propertyNames)
        {
            return false;
        }

        public virtual void OnPostUpdate(object entity, object[] state, string[] propertyNames)
        {
        }

        public virtual void OnPostInsert(object entity, object[] state, string[] propertyNames)
        {
        }

        public virtual bool OnPreDelete(object entity, object[] deletedState, string[] propertyNames)
        {
            return false;
        }

        public virtual void OnPostDelete(object entity, object[] deletedState, string[] propertyNames)
        {
        }

        public abstract object Clone();
    }
}
