using System.Collections.Generic;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace ObraZo.Shell.Core.Services
{
    /// <summary>
    /// Finds data items in a project and the links that can be made between them.
    /// </summary>
    public interface IDataItemService
    {
        bool IsDataItemValid(IDataItem dataItem);

        IDataItem GetDataItemByValue(Project project, object value);

        IEnumerable<IDataItem> GetLinkedByDataItems(Project project, IDataItem dataItem);

        IList<ObraZo.Utils.Tuple<IDataItem, IDataItem>> GetValidLinkOptions(Project project, IProjectItem source, IProjectItem target);
    }
}
