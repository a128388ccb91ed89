/*
 * Minimal add, remove and membership contract shared by sources, networks and links.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects
{
    public interface IRepository<T>
    {
        void Add(T item);
        void Remove(T item);
        bool Contains(T item);
    }
}
