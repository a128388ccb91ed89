/*
 * Exports a coverage to a comma-separated file after checking that the item is a coverage and that
 * the path ends in .csv. The header lists the argument names, then the component names. Each line
 * index is split into one position per argument, with the last argument varying fastest, and the
 * line shows those argument values followed by each component's value at that index. Failures are
 * logged and reported as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using log4net;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using DalreNix.Plugins.SharpMapGis.Properties;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes the values of a coverage to a CSV file: a column per argument and per component, a
    /// line per combination of argument values (the last argument varying fastest).
    /// </summary>
    public class CoverageFileExporter : IFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CoverageFileExporter));

        public string Name
        {
            get { return Resources.CoverageFileExporter_Name_Coverage_Exporter__Csv_or_NetCdf_; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public bool Export(object item, string path)
        {
            var coverage = item as ICoverage;
            if (coverage == null)
            {
                Log.Error(Resources.CoverageFileExporter_Export_Selected_item_not_of_type_spatial_data__cannot_export);
                return false;
            }
            if (!string.Equals(Path.GetExtension(path), ".csv", StringComparison.OrdinalIgnoreCase))
            {
                Log.Error(Resources.CoverageFileExporter_Export_Unknown_file_format__cannot_export);
                return false;
            }

            try
            {
                // Values are read into lists once, so each line can index them directly.
                var arguments = coverage.Arguments.Select(a => a.Values.Cast<object>().ToList()).ToList();
                var components = coverage.Components.Select(c => c.Values.Cast<object>().ToList()).ToList();
                // The number of lines comes from the first component; a coverage with no
                // components gets only the header line.
                var count = components.Count > 0 ? components[0].Count : 0;
                using (var writer = new StreamWriter(path))
                {
                    writer.WriteLine(string.Join(",", coverage.Arguments.Cast<IVariable>().Concat(coverage.Components).Select(v => v.Name)));
                    for (var index = 0; index < count; index++)
                    {
                        var line = new List<string>();
                        // Works like the digits of a mixed-radix number: with argument sizes 2 and
                        // 3, index 4 gives 4 % 3 = 1 for the last argument, then 1 % 2 = 1 for the
                        // first, so the line holds the second value of each.
                        var rest = index;
                        var argumentValues = new object[arguments.Count];
                        for (var a = arguments.Count - 1; a >= 0; a--)
                        {
                            // An argument with no values counts as size 1 and gives null, so it
                            // does not shift the positions of the others.
                            var size = Math.Max(1, arguments[a].Count);
                            argumentValues[a] = arguments[a].Count > 0 ? arguments[a][rest % size] : null;
                            rest /= size;
                        }
                        line.AddRange(argumentValues.Select(ToText));
                        line.AddRange(components.Select(c => ToText(c[index])));
                        writer.WriteLine(string.Join(",", line));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat(Resources.CsvFunctionExporter_Export_Unable_to_export_to_csv__0_, e.Message);
                return false;
            }
        }

        private static string ToText(object value)
        {
            if (value is DateTime)
            {
                // Times use one fixed pattern, independent of the machine's culture.
                return ((DateTime) value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var formattable = value as IFormattable;
            // Numbers and other formattable values use the invariant culture, so decimals always
            // use a point; null becomes empty text.
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(ICoverage);
        }

        public string FileFilter
        {
            get { return string.Format("{0} (*.csv)|*.csv", Resources.CoverageFileExporter_FileFilter_CSV_file); }
        }

        public Bitmap Icon
        {
            get { return null; }
        }

        public bool CanExportFor(object item)
        {
            return item is ICoverage;
        }
    }
}
