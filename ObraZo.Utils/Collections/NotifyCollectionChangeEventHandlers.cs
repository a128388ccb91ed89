/*
 * Delegates for the cancellable before event and the after event; both take
 * NotifyCollectionChangingEventArgs.
 */
namespace ObraZo.Utils.Collections
{
    public delegate void NotifyCollectionChangingEventHandler(object sender, NotifyCollectionChangingEventArgs e);

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangingEventArgs e);
}
