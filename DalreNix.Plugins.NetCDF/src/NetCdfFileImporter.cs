/*
 * Imports a .nc file by opening it in a NetCDF function store and returning the first function
 * that is a regular grid coverage. Any target and the root level are accepted, and no view is
 * opened afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraZo.Shell.Core;
using DalreNix.Plugins.NetCDF.Properties;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.NetCDF
{
    public class NetCdfFileImporter : IFileImporter
    {
        public string Name
        {
            get { return Resources.NetCdfFileImporter_Name_NetCDF_Regular_2D_Grid; }
        }

        /// <summary>
        /// Category and Image have private setters and are not assigned here.
        /// </summary>
        public string Category { get; private set; }
        public Bitmap Image { get; private set; }

        public IEnumerable<Type> SupportedItemTypes
        {
            get
            {
                yield return typeof(RegularGridCoverage);
            }
        }

        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        public bool CanImportOnRootLevel
        {
            get { return true;}
        }

        public string FileFilter
        {
            // Uses the "label (*.nc)|*.nc" filter syntax of file dialogs.
            get { return string.Format("{0} (*.nc)|*.nc", Resources.NetCdfFileImporter_FileFilter_NetCDF_Files);}
        }

        public bool OpenViewAfterImport
        {
            get { return false;}
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public object ImportItem(string path, object target = null)
        {
            var store = new NetCdfFunctionStore();
            store.Open(path);
            // Returns null when the file holds no regular grid coverage.
            return store.Functions.FirstOrDefault(f => f is IRegularGridCoverage);
        }
    }
}
