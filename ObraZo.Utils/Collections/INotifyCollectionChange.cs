namespace ObraZo.Utils.Collections
{
    /// <summary>
    /// Raised before a collection changes; the change can be cancelled.
    /// </summary>
    public interface INotifyCollectionChanging
    {
        event NotifyCollectionChangingEventHandler CollectionChanging;
    }

    /// <summary>
    /// Raised after a collection changed.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    /// <summary>
    /// A collection, or an object holding collections, that raises the changes of its own and of
    /// its children's collections (bubbled, with the changed collection as sender).
    /// </summary>
    public interface INotifyCollectionChange : INotifyCollectionChanging, INotifyCollectionChanged
    {
        /// <summary>
        /// When true, events of the child items are not passed on; the object's own changes still
        /// are.
        /// </summary>
        bool SkipChildItemEventBubbling { get; set; }
    }
}
