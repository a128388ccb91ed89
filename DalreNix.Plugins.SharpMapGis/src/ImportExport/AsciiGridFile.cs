/*
 * Reads and writes plain-text grids: a header of keyword and value lines, then the cell values,
 * northern row first. Read scans the header up to the first line whose first token does not start
 * with a letter, checks the size, and fills a value array flipped so that row 0 is the southern
 * row. Only after that does it resize the grid and set its first component. Write does the reverse
 * for the first component, writing the origin as a cell centre and the rows from the top down, so
 * a written file reads back with the same origin and row order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Geometries;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Grid files in the ESRI ASCII grid format (header lines ncols, nrows, xllcorner or xllcenter,
    /// yllcorner or yllcenter, cellsize, optional NODATA_value; then the rows from north to south),
    /// read into and written from regular grid coverages with their points at the cell centres.
    /// The raster formats of the GDAL library are not part of this build.
    /// </summary>
    public static class AsciiGridFile
    {
        public const string FileFilter = "ESRI ASCII grid (*.asc)|*.asc";

        /// <summary>
        /// Reads the grid of the file into the coverage (resized to it).
        /// </summary>
        public static void Read(string path, RegularGridCoverage grid)
        {
            using (var reader = new StreamReader(path))
            {
                int sizeX = 0, sizeY = 0;
                double x = 0, y = 0, cellSize = 1;
                // Records whether the lower-left position names a cell corner; corner is the
                // default when neither xllcorner nor xllcenter appears.
                bool corner = true;
                double? noData = null;

                string[] tokens;
                while (true)
                {
                    var line = reader.ReadLine();
                    if (line == null)
                    {
                        throw new FormatException(string.Format("{0} holds no grid values", path));
                    }
                    tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokens.Length == 0)
                    {
                        continue;
                    }
                    // Keys are compared in lower case, so NCOLS and ncols both match; unknown keys
                    // are read but ignored.
                    var key = tokens[0].ToLowerInvariant();
                    // A line whose first token starts with a letter is a header line. The first
                    // line that starts otherwise, for example with a digit or a minus sign, ends
                    // the header, and its tokens are kept as the first values.
                    if (char.IsLetter(key[0]))
                    {
                        var value = double.Parse(tokens[1], CultureInfo.InvariantCulture);
                        switch (key)
                        {
                            case "ncols": sizeX = (int) value; break;
                            case "nrows": sizeY = (int) value; break;
                            case "xllcorner": x = value; corner = true; break;
                            case "xllcenter": x = value; corner = false; break;
                            case "yllcorner": y = value; break;
                            case "yllcenter": y = value; break;
                            case "cellsize": cellSize = value; break;
                            case "nodata_value": noData = value; break;
                        }
                        continue;
                    }
                    break;
                }

                // Checked after the header, so a file that lacks ncols or nrows, or gives zero for
                // either, fails before the array is allocated.
                if (sizeX <= 0 || sizeY <= 0)
                {
                    throw new FormatException(string.Format("{0} gives no grid size (ncols, nrows)", path));
                }

                var values = new double[sizeX * sizeY];
                var count = 0;
                // Values may be spread over lines in any way: empty lines give no tokens, and
                // values past the expected count are skipped.
                while (tokens != null)
                {
                    foreach (var token in tokens)
                    {
                        if (count == values.Length)
                        {
                            break;
                        }
                        // rows from north to south; the coverage's rows go from south to north
                        var row = sizeY - 1 - count / sizeX;
                        // With 3 columns and 2 rows, value number 4 (counting from zero) lies in
                        // file row 1, so row = 2 - 1 - 1 = 0 and column = 4 % 3 = 1, storing it at
                        // index 1. Value number 0 goes to index 3.
                        values[row * sizeX + count % sizeX] = double.Parse(token, CultureInfo.InvariantCulture);
                        count++;
                    }
                    var line = reader.ReadLine();
                    tokens = line != null ? line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : null;
                }
                // Too few values fail here, before the grid is touched, so a failed read leaves
                // the coverage as it was.
                if (count < values.Length)
                {
                    throw new FormatException(string.Format("{0} holds {1} values, {2} expected", path, count, values.Length));
                }

                // The coverage origin is the centre of the lower-left cell, so a corner position
                // is moved half a cell inward: xllcorner 100 with cellsize 10 gives 105. The x
                // keyword decides the shift for both coordinates.
                var offset = corner ? cellSize / 2 : 0;
                grid.Resize(sizeX, sizeY, cellSize, cellSize, new Point(x + offset, y + offset));
                var component = grid.Components[0];
                // Without a NODATA_value line the component keeps its current no-data value.
                if (noData != null)
                {
                    component.NoDataValue = noData.Value;
                }
                component.SetValues(values);
            }
        }

        public static RegularGridCoverage Read(string path)
        {
            // Names the new coverage after the file name without its extension.
            var grid = new RegularGridCoverage { Name = Path.GetFileNameWithoutExtension(path) };
            Read(path, grid);
            return grid;
        }

        /// <summary>
        /// Writes the values (of the first component, at the first time of a time-dependent grid).
        /// </summary>
        public static void Write(string path, IRegularGridCoverage grid)
        {
            var component = grid.Components[0];
            // For a time-dependent grid only the values at the first time are taken.
            var values = grid.IsTimeDependent
                             ? grid.FilterTime(grid.Time.Values[0]).Components[0].GetValues<double>().ToArray()
                             : component.GetValues<double>().ToArray();
            var sizeX = grid.SizeX;
            var sizeY = grid.SizeY;
            using (var writer = new StreamWriter(path))
            {
                writer.WriteLine("ncols {0}", sizeX);
                writer.WriteLine("nrows {0}", sizeY);
                // The origin is written as a centre, matching the cell-centre origin that Read
                // produces.
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "xllcenter {0}", grid.Origin.X));
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "yllcenter {0}", grid.Origin.Y));
                // Only DeltaX is written, because the format has a single cell size.
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "cellsize {0}", grid.DeltaX));
                if (component.NoDataValue != null)
                {
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "NODATA_value {0}", component.NoDataValue));
                }
                // Rows are written from the highest row index down, northern row first, which is
                // the reverse of the flip in Read.
                for (var row = sizeY - 1; row >= 0; row--)
                {
                    writer.WriteLine(string.Join(" ", Enumerable.Range(0, sizeX).Select(i => values[row * sizeX + i].ToString(CultureInfo.InvariantCulture))));
                }
            }
        }
    }
}
