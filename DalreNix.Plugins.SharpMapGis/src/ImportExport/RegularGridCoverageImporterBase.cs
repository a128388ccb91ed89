using System;
using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Extensions.Coverages;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using DalreNix.Plugins.SharpMapGis.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Base of the importers of grid files as a regular grid coverage: a new one (imported with no
    /// target or into a folder, also at the project's top level), or into the grid (or data item
    /// holding it) it is imported on.
    /// </summary>
    public abstract class RegularGridCoverageImporterBase : IFileImporter
    {
        public abstract string Name { get; }

        public string Category
        {
            get { return Resources.Category_Data_Import; }
        }

        public abstract Bitmap Image { get; }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof(IRegularGridCoverage); }
        }

        public bool CanImportOn(object targetObject)
        {
            var value = GetTargetValue(targetObject);
            return value == null || value is Folder || value is RegularGridCoverage;
        }

        public bool CanImportOnRootLevel
        {
            get { return true; }
        }

        public abstract string FileFilter { get; }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public bool OpenViewAfterImport
        {
            get { return true; }
        }

        public abstract object ImportItem(string path, object target = null);

        /// <summary>
        /// The grid the file is imported into; null for a new one.
        /// </summary>
        protected static RegularGridCoverage GetTargetGrid(object target)
        {
            return GetTargetValue(target) as RegularGridCoverage;
        }

        private static object GetTargetValue(object target)
        {
            var dataItem = target as IDataItem;
            return dataItem != null ? dataItem.Value : target;
        }
    }
}
