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

        public abstract object Clone();
    }
}
