using System.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// The items of a menu or toolbar, also found by name.
    /// </summary>
    public interface IMenuItemCollection<T> : IList<T>
    {
        T this[string name] { get; set; }

        int IndexOf(string name);

        /// <summary>
        /// Inserts the item after the item of the name.
        /// </summary>
        void InsertAfter(string name, T item);

        void InsertBefore(string name, T item);
    }
}
