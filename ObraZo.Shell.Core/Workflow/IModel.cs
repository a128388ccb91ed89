using System.Collections.Generic;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// A model in a project, run as an activity: it owns data items (its input and output) and decides which of them
    /// are valid and which links to them are allowed.
    /// </summary>
    public interface IModel : IProjectItem, IDataItemOwner, IActivity
    {
        /// <summary>
        /// The object holding the model (a folder or a composite model).
        /// </summary>
        object Owner { get; set; }

        IEventedList<IDataItem> DataItems { get; }

        /// <summary>
        /// The data items of the model and of the data item sets in it.
        /// </summary>
        IEnumerable<IDataItem> AllDataItems { get; }

        bool IsDataItemValid(IDataItem dataItem);

        bool IsLinkAllowed(IDataItem source, IDataItem target);
    }
}
