using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// A data item that holds other data items.
    /// </summary>
    public interface IDataItemSet : IDataItem
    {
        IEventedList<IDataItem> DataItems { get; }
    }
}
