using System.Drawing;
using System.IO;
using log4net;
using DalreNix.Plugins.SharpMapGis.Properties;
using NetTopologySuite.Extensions.Coverages;
using Point = NetTopologySuite.Geometries.Point;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Imports an IDF file (binary raster of single precision values: a record length of 1271, the
    /// number of columns and rows, the extent, minimum, maximum and no-data value, flags for
    /// non-equidistant cells and for top and bottom levels, the cell sizes, then the rows from
    /// north to south) as a regular grid coverage. Only equidistant grids can be imported.
    /// </summary>
    public class IdfImporter : RegularGridCoverageImporterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IdfImporter));

        private const int SinglePrecisionRecordLength = 1271;

        public override string Name
        {
            get { return Resources.IdfImporter_Name_IDF_importer; }
        }

        public override Bitmap Image
        {
            get { return Resources.Grid2D; }
        }

        public override string FileFilter
        {
            get { return string.Format("{0} (*.idf)|*.idf", Resources.IdfImporter_FileFilter_IDF_file); }
        }

        public override object ImportItem(string path, object target = null)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var recordLength = reader.ReadInt32();
                if (recordLength != SinglePrecisionRecordLength)
                {
                    Log.ErrorFormat("{0} is no IDF file of single precision values (record length {1}).", path, recordLength);
                    return null;
                }
                var sizeX = reader.ReadInt32();
                var sizeY = reader.ReadInt32();
                var xMin = reader.ReadSingle();
                reader.ReadSingle(); // x max
                var yMin = reader.ReadSingle();
                reader.ReadSingle(); // y max
                reader.ReadSingle(); // minimum value
                reader.ReadSingle(); // maximum value
                var noData = reader.ReadSingle();
                var nonEquidistant = reader.ReadByte() != 0;
                var topBottom = reader.ReadByte() != 0;
                reader.ReadBytes(2);
                if (nonEquidistant)
                {
                    Log.Error(Resources.IdfImporter_ImportItem_Non_equidistant);
                    return null;
                }
                var deltaX = reader.ReadSingle();
                var deltaY = reader.ReadSingle();
                if (topBottom)
                {
                    Log.Info(Resources.IdfImporter_ImportItem_Top_bottom);
                    reader.ReadSingle();
                    reader.ReadSingle();
                }

                var values = new double[sizeX * sizeY];
                for (var row = 0; row < sizeY; row++)
                {
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(Resources.IdfImporter_ImportItem_Reading_row, row, sizeY);
                    }
                    // rows from north to south; the coverage's rows go from south to north
                    var gridRow = sizeY - 1 - row;
                    for (var column = 0; column < sizeX; column++)
                    {
                        values[gridRow * sizeX + column] = reader.ReadSingle();
                    }
                }

                if (ProgressChanged != null)
                {
                    ProgressChanged(Resources.IdfImporter_ImportItem_Creating_grid, sizeY, sizeY);
                }
                var grid = GetTargetGrid(target)
                           ?? new RegularGridCoverage { Name = Path.GetFileNameWithoutExtension(path) };
                grid.Resize(sizeX, sizeY, deltaX, deltaY, new Point(xMin + deltaX / 2, yMin + deltaY / 2));
                grid.Components[0].NoDataValue = (double) noData;
                grid.Components[0].SetValues(values);
                return grid;
            }
        }
    }
}
