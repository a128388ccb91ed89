/*
 * Exports a regular grid coverage by passing it to AsciiGridFile.Write, and tells the host which
 * items qualify. CanExportFor is the stricter check. It also requires a grid with cells in both
 * directions and, for a time-dependent grid, at least one time. Export tests only the type. Export
 * turns any exception from the writer into a logged error and a false result, so callers never see
 * the exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Extensions.Coverages;
using log4net;
using ObraZo.Shell.Core;
using DalreNix.Plugins.SharpMapGis.Properties;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes a regular grid coverage (its first time, when time-dependent) to a grid file: an ESRI
    /// ASCII grid (see <see cref="AsciiGridFile"/>).
    /// </summary>
    public class GdalFileExporter : IFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(GdalFileExporter));

        public string Name
        {
            get { return Resources.GdalFileExporter_Name_Grid_Files; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public bool Export(object item, string path)
        {
            // An item of another type is refused without a log message.
            var grid = item as IRegularGridCoverage;
            if (grid == null)
            {
                return false;
            }
            try
            {
                AsciiGridFile.Write(path, grid);
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Could not write grid {0} to {1}: {2}", grid.Name, path, e.Message);
                return false;
            }
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(IRegularGridCoverage);
        }

        public string FileFilter
        {
            get { return AsciiGridFile.FileFilter; }
        }

        public Bitmap Icon
        {
            get { return Resources.Grid2D; }
        }

        public bool CanExportFor(object item)
        {
            var grid = item as IRegularGridCoverage;
            // A time-dependent grid without any time values has nothing to write, so it is not
            // offered.
            return grid != null && grid.SizeX > 0 && grid.SizeY > 0 && (!grid.IsTimeDependent || grid.Time.Values.Count > 0);
        }
    }
}
