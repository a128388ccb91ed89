using System.Drawing;
using System.IO;
using DalreNix.Plugins.SharpMapGis.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Imports a raster file as a regular grid coverage (a new one, or into the grid it is imported
    /// on). Reads ESRI ASCII grids (see <see cref="AsciiGridFile"/>).
    /// </summary>
    public class GdalFileImporter : RegularGridCoverageImporterBase
    {
        public override string Name
        {
            get { return Resources.GdalFileImporter_Name_Raster_File; }
        }

        public override Bitmap Image
        {
            get { return Resources.Grid2D; }
        }

        public override string FileFilter
        {
            get { return AsciiGridFile.FileFilter; }
        }

        public override object ImportItem(string path, object target = null)
        {
            var grid = GetTargetGrid(target);
            if (grid == null)
            {
                return AsciiGridFile.Read(path);
            }
            AsciiGridFile.Read(path, grid);
            return grid;
        }
    }
}
