using System;

namespace ObraZo.Utils.Data
{
    /// <summary>
    /// An entity with an identifier, as stored in a project (the id is given by the persistence
    /// layer).
    /// </summary>
    public interface IUnique<T>
    {
        T Id { get; set; }

        /// <summary>
        /// The type under which the entity is stored (a proxy reports the type it stands for).
        /// </summary>
        Type GetEntityType();
    }
}
