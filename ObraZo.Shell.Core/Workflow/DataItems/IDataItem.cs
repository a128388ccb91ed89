using System;
using System.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// Wraps a value held in a project (in a folder, a model or a data item set), with its name,
    /// role and links: a data item linked to another one shows the value of that one.
    /// </summary>
    public interface IDataItem : IProjectItem
    {
        object Value { get; set; }

        IValueConverter ValueConverter { get; set; }

        Type ValueType { get; set; }

        DataItemRole Role { get; set; }

        string Tag { get; set; }

        IDataItemOwner Owner { get; set; }

        /// <summary>
        /// The data item set this item is in, if any.
        /// </summary>
        IDataItem Parent { get; set; }

        /// <summary>
        /// The data item whose value this one shows.
        /// </summary>
        IDataItem LinkedTo { get; }

        /// <summary>
        /// The data items linked to this one.
        /// </summary>
        IList<IDataItem> LinkedBy { get; }

        bool IsLinked { get; }

        void LinkTo(IDataItem source);

        void Unlink();
    }
}
