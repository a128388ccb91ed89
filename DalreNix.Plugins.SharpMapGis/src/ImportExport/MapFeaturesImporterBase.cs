using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Base of the importers of the features shown in maps (point clouds, ...). An importer imports
    /// into an existing item of one of its supported types (or a data item holding one); imported
    /// into a folder (or with no target) the file becomes a new item that the caller adds.
    /// </summary>
    public abstract class MapFeaturesImporterBase : IFileImporter
    {
        public abstract string Name { get; }

        public abstract string Category { get; }

        public abstract Bitmap Image { get; }

        public abstract IEnumerable<Type> SupportedItemTypes { get; }

        public abstract bool CanImportOnRootLevel { get; }

        public abstract string FileFilter { get; }

        public abstract string TargetDataDirectory { get; set; }

        public abstract bool ShouldCancel { get; set; }

        public abstract ImportProgressChangedDelegate ProgressChanged { get; set; }

        public abstract bool OpenViewAfterImport { get; }

        /// <summary>
        /// A folder takes a new item; any other target must be (or hold) an item of a supported type.
        /// </summary>
        public virtual bool CanImportOn(object targetObject)
        {
            if (targetObject == null || targetObject is Folder)
            {
                return true;
            }
            var dataItem = targetObject as IDataItem;
            var value = dataItem != null ? dataItem.Value : targetObject;
            return value != null && SupportedItemTypes.Any(t => t.IsInstanceOfType(value));
        }

        public virtual object ImportItem(string path, object target = null)
        {
            ShouldCancel = false;
            return OnImportItem(path, target is Folder ? null : target);
        }

        /// <summary>
        /// Imports the file into the target, or as a new item (returned) when there is no target.
        /// </summary>
        protected abstract object OnImportItem(string path, object target = null);
    }
}
