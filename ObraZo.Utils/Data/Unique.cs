using System;

namespace ObraZo.Utils.Data
{
    /// <summary>
    /// Base class of the entities stored in a project.
    /// </summary>
    [Serializable]
    public abstract class Unique<T> : IUnique<T>
    {
        private T id;

        public virtual T Id
        {
            get { return id; }
            set { id = value; }
        }

        public virtual Type GetEntityType()
        {
            return GetType();
        }
    }
}
