using System.ComponentModel;

namespace ObraZo.Utils.Collections
{
    /// <summary>
    /// One change of a collection: the item added, removed or put in (Replace, with OldItem the
    /// item it replaced) and its index. Setting Cancel in a CollectionChanging handler stops the
    /// change.
    /// </summary>
    public class NotifyCollectionChangingEventArgs : CancelEventArgs
    {
        public NotifyCollectionChangingEventArgs()
        {
        }

        public NotifyCollectionChangingEventArgs(NotifyCollectionChangeAction action, object item, int index, int oldIndex)
        {
            Action = action;
            Item = item;
            Index = index;
            OldIndex = oldIndex;
        }

        public NotifyCollectionChangeAction Action { get; set; }

        /// <summary>
        /// The item added or removed; for Replace the new item.
        /// </summary>
        public object Item { get; set; }

        /// <summary>
        /// The item replaced (Replace only).
        /// </summary>
        public object OldItem { get; set; }

        public int Index { get; set; }

        public int OldIndex { get; set; }
    }
}
