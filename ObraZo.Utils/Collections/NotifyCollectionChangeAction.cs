namespace ObraZo.Utils.Collections
{
    /// <summary>
    /// What happened to a collection. An evented list reports a clear as one Remove per item.
    /// </summary>
    public enum NotifyCollectionChangeAction
    {
        Add,
        Remove,
        Replace,
        Reset,
        Clear
    }
}
