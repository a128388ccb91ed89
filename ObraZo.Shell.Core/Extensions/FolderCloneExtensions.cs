using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;

namespace ObraZo.Shell.Core.Extensions
{
    /// <summary>
    /// Copies of folders with their items, as the project import and export make them.
    /// </summary>
    public static class FolderCloneExtensions
    {
        /// <summary>
        /// Copies a value that can't copy itself (set by the plugin that keeps projects in files: a
        /// copy as the file keeps it).
        /// </summary>
        public static Func<object, object> CopyValue { get; set; }

        /// <summary>
        /// A copy of the folder with copies of its sub folders and data items; the values are
        /// copied through IDeepCloneable or ICloneable, else by <see cref="CopyValue"/>.
        /// </summary>
        /// <exception cref="NotSupportedException">When an item or value can't be copied.</exception>
        public static Folder DeepClone(this Folder folder)
        {
            var clone = new Folder(folder.Name) { ReadOnly = folder.ReadOnly };
            foreach (var item in folder.Items)
            {
                clone.Add(CloneItem(item));
            }
            return clone;
        }

        /// <summary>
        /// Links the data items of the copy as the data items at the same places in the source are
        /// linked, where the source item links to an item inside the source folder.
        /// </summary>
        public static void RelinkInternalDataItemLinks(this Folder clone, Folder source)
        {
            var sourceItems = GetDataItems(source).ToList();
            var cloneItems = GetDataItems(clone).ToList();
            for (var i = 0; i < sourceItems.Count && i < cloneItems.Count; i++)
            {
                var linkedTo = sourceItems[i].LinkedTo;
                var index = linkedTo != null ? sourceItems.IndexOf(linkedTo) : -1;
                if (index >= 0 && index < cloneItems.Count)
                {
                    cloneItems[i].LinkTo(cloneItems[index]);
                }
            }
        }

        /// <summary>
        /// Copies the files of the file based items (restart states) of the folder: files inside
        /// the source data directory go to the target data directory, other files to the external
        /// data directory when linked data is copied into the project; the items point at the
        /// copies.
        /// </summary>
        public static void CopyFileBasedItems(this Folder folder, string sourceDataDirectory, string targetDataDirectory, string externalDataDirectory, bool copyLinkedDataIntoProject)
        {
            foreach (var state in GetDataItems(folder).Select(di => di.Value).OfType<FileBasedRestartState>().Where(s => !s.IsEmpty))
            {
                var fullPath = Path.GetFullPath(state.Path);
                string targetDirectory;
                if (sourceDataDirectory != null && fullPath.StartsWith(Path.GetFullPath(sourceDataDirectory)))
                {
                    targetDirectory = targetDataDirectory;
                }
                else if (copyLinkedDataIntoProject)
                {
                    targetDirectory = externalDataDirectory;
                }
                else
                {
                    continue;
                }

                Directory.CreateDirectory(targetDirectory);
                var targetPath = Path.Combine(targetDirectory, Path.GetFileName(fullPath));
                state.CopyTo(targetPath);
                state.Path = targetPath;
            }
        }

        /// <summary>
        /// A copy of a folder, data item (a linked one without value) or other project item.
        /// </summary>
        /// <exception cref="NotSupportedException">When an item or value can't be copied.</exception>
        public static IProjectItem CloneItem(IProjectItem item)
        {
            // a kind of folder of its own (a WFD project) is a value copied as a whole
            var folder = item as Folder;
            if (folder != null && folder.GetType() == typeof(Folder))
            {
                return folder.DeepClone();
            }

            var dataItem = item as DataItem;
            if (dataItem != null)
            {
                var value = dataItem.LinkedTo != null ? null : CloneValue(dataItem.Value);
                return new DataItem(value, dataItem.Name, dataItem.ValueType, dataItem.Role, dataItem.Tag);
            }

            return (IProjectItem) CloneValue(item);
        }

        private static object CloneValue(object value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            var deepCloneable = value as IDeepCloneable;
            if (deepCloneable != null)
            {
                return deepCloneable.DeepClone();
            }
            var cloneable = value as ICloneable;
            if (cloneable != null)
            {
                return cloneable.Clone();
            }
            if (CopyValue != null)
            {
                return CopyValue(value);
            }
            throw new NotSupportedException(string.Format("Can't copy {0} of type {1}", value, value.GetType()));
        }

        private static IEnumerable<IDataItem> GetDataItems(Folder folder)
        {
            foreach (var item in folder.Items)
            {
                var subFolder = item as Folder;
                if (subFolder != null)
                {
                    foreach (var dataItem in GetDataItems(subFolder))
                    {
                        yield return dataItem;
                    }
                }
                else if (item is IDataItem)
                {
                    yield return (IDataItem) item;
                }
            }
        }
    }
}
