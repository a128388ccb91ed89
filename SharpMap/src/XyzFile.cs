using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Properties;

namespace SharpMap
{
    /// <summary>
    /// Reads and writes samples in XYZ files: a line per sample, holding x, y and value separated
    /// by spaces (or tabs, commas, semicolons). Lines whose values are not numbers (a header,
    /// comments) are skipped.
    /// </summary>
    public class XyzFile
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XyzFile));

        private const double GigaByte = 1024.0 * 1024.0 * 1024.0;

        /// <summary>
        /// Files above this size are refused.
        /// </summary>
        private const double MaximumFileSize = 1.0 * GigaByte;

        /// <summary>
        /// Files above this size are read with a warning that it takes a while.
        /// </summary>
        private const double LargeFileSize = 0.1 * GigaByte;

        private static readonly char[] Separators = { ' ', '\t', ',', ';' };

        /// <summary>
        /// The samples of the file. With <paramref name="checkFileSize"/> a file over 1 GB is
        /// refused (nothing is read) and a large one is read with a warning. Throws when a line
        /// holds fewer than three values, or when no line holds three numbers.
        /// </summary>
        public IList<IPointValue> Read(string path, bool checkFileSize = false)
        {
            if (checkFileSize && !IsFileSizeAccepted(path))
            {
                return new List<IPointValue>();
            }

            var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToList();
            var points = new List<IPointValue>(lines.Count);
            foreach (var line in lines)
            {
                var parts = line.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3)
                {
                    throw new FormatException(string.Format(Resources.XyzFile_Read_Error_NoThreeValues, FirstLine(lines, 0), FirstLine(lines, 1)));
                }

                double x, y, value;
                if (!TryParse(parts[0], out x) || !TryParse(parts[1], out y) || !TryParse(parts[2], out value))
                {
                    continue;
                }
                points.Add(new PointValue { X = x, Y = y, Value = value });
            }

            if (points.Count == 0)
            {
                throw new FormatException(string.Format(Resources.XyzFile_Read_Error_NoValidValues, FirstLine(lines, 0), FirstLine(lines, 1)));
            }
            return points;
        }

        /// <summary>
        /// Writes a line "x y value" per sample (invariant culture).
        /// </summary>
        public void Write(string path, IEnumerable<IPointValue> points)
        {
            using (var writer = new StreamWriter(path))
            {
                foreach (var point in points)
                {
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", point.X, point.Y, point.Value));
                }
            }
        }

        private static bool IsFileSizeAccepted(string path)
        {
            var size = new FileInfo(path).Length;
            if (size > MaximumFileSize)
            {
                log.Error(string.Format(Resources.XyzFile_IsFileSizeAccepted_The_file___0___is_greater_than__1_F1_gb_in_size__, path, MaximumFileSize / GigaByte) +
                          Resources.XyzFile_IsFileSizeAccepted_the_application_can_t_handle_these_file_sizes__Try_importing_a_smaller_file_);
                return false;
            }
            if (size > LargeFileSize)
            {
                log.Warn(string.Format(Resources.XyzFile_IsFileSizeAccepted_The_file___0___is_greater_than__1_F1_gb_in_size__, path, LargeFileSize / GigaByte) +
                         Resources.XyzFile_IsFileSizeAccepted_loading_the_file_and_rendering_the_data_might_take_a_while);
            }
            return true;
        }

        private static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string FirstLine(IList<string> lines, int index)
        {
            return index < lines.Count ? lines[index] : "";
        }
    }
}
