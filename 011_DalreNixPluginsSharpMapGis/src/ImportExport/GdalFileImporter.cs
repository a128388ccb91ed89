using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GeoAPI.Extensions.Coverages;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using DalreNix.Plugins.SharpMapGis.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Imports a raster file as a regular grid coverage (a new one, or into the grid it is imported
    /// on). Reads ESRI ASCII grids (see <see cref="AsciiGridFile"/>).
    /// </summary>
    public class GdalFileImporter : IFileImporter
    {
        public string Name
        {
            get { return Resources.GdalFileImporter_Name_Raster_File; }
        }

        public string Category
        {
            get { return Resources.Category_Data_Import; }
        }

        public Bitmap Image
        {
            get { return Resources.Grid2D; }
        }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof(IRegularGridCoverage); }
        }

        public bool CanImportOn(object targetObject)
        {
            var dataItem = targetObject as IDataItem;
            var value = dataItem != null ? dataItem.Value : targetObject;
            return value == null || value is Folder || value is RegularGridCoverage;
        }

        public bool CanImportOnRootLevel
        {
            get { return true; }
        }

        public string FileFilter
        {
            get { return AsciiGridFile.FileFilter; }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public bool OpenViewAfterImport
        {
            get { return true; }
        }

        public object ImportItem(string path, object target = null)
        {
            var dataItem = target as IDataItem;
            var grid = (dataItem != null ? dataItem.Value : target) as RegularGridCoverage;
            if (grid == null)
            {
                return AsciiGridFile.Read(path);
            }
            AsciiGridFile.Read(path, grid);
            return grid;
        }
    }
}
