namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// Holds data items: a folder, a data item set or a model.
    /// </summary>
    public interface IDataItemOwner
    {
    }
}
