/*
 * Reads CSV files lazily, line by line, through CsvParser, and either converts each value to the
 * type of its mapped field or keeps every value as text. ImportCsv builds one column per entry of
 * the field-to-column mapping and fills rows from the mapped column indexes; SplitToTable adds
 * string columns as wider rows appear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using log4net;

namespace ObraZo.Utils.Csv.Importer
{
    /// <summary>
    /// Reads a CSV file into a table with one typed column per required field. A value that can't
    /// be read is left empty and its row gets a column error, so the table HasErrors.
    /// </summary>
    public class CsvImporter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CsvImporter));

        public DataTable ImportCsv(string path, CsvMappingData mappingData)
        {
            var table = new DataTable(Path.GetFileNameWithoutExtension(path));
            // Materialised once so that table column i and mapping[i] stay the same field for
            // every row.
            var mapping = mappingData.FieldToColumnMapping.ToList();
            foreach (var fieldAndColumn in mapping)
            {
                table.Columns.Add(fieldAndColumn.Key.Name, fieldAndColumn.Key.ValueType);
            }

            foreach (var values in ReadLines(path, mappingData.Settings))
            {
                var row = table.NewRow();
                for (var i = 0; i < mapping.Count; i++)
                {
                    var column = mapping[i].Value;
                    // A line with too few values yields an empty text, which fails to parse for
                    // non-string types and so becomes a column error instead of an exception.
                    var text = column.ColumnIndex < values.Length ? values[column.ColumnIndex] : "";
                    try
                    {
                        row[i] = ParseValue(text, mapping[i].Key.ValueType, column.FormatProvider);
                    }
                    catch (Exception e)
                    {
                        // Only parse failures become column errors; any other exception stops the
                        // import.
                        if (!(e is FormatException || e is InvalidCastException || e is OverflowException))
                        {
                            throw;
                        }
                        row.SetColumnError(i, string.Format("'{0}' is not a {1}", text, mapping[i].Key.ValueType.Name));
                    }
                }
                // Rows with errors are still added; the failed cell keeps its default empty value.
                table.Rows.Add(row);
            }

            log.DebugFormat("Read {0} rows from {1}", table.Rows.Count, path);
            return table;
        }

        /// <summary>
        /// The values of the file as text, in columns named by the header (or Column 1, 2, ...).
        /// </summary>
        public DataTable SplitToTable(string path, CsvSettings settings)
        {
            var table = new DataTable(Path.GetFileNameWithoutExtension(path));
            // The header comes from a separate pass that does not skip the first line, so its
            // first value array is the header row.
            var header = settings.FirstRowIsHeader
                             ? ReadLines(path, new CsvSettings { Delimiter = settings.Delimiter, FirstRowIsHeader = false }).FirstOrDefault()
                             : null;
            foreach (var values in ReadLines(path, settings))
            {
                // Columns grow as wider rows arrive, so the table ends up as wide as its widest
                // row.
                while (table.Columns.Count < values.Length)
                {
                    var index = table.Columns.Count;
                    // Empty or duplicate header names fall back to the position, e.g. a header
                    // a,,a gives a, Column 2, Column 3.
                    var name = header != null && index < header.Length && header[index] != "" && !table.Columns.Contains(header[index])
                                   ? header[index]
                                   : "Column " + (index + 1);
                    table.Columns.Add(name, typeof(string));
                }
                table.Rows.Add(values.Cast<object>().ToArray());
            }
            return table;
        }

        private static IEnumerable<string[]> ReadLines(string path, CsvSettings settings)
        {
            var first = true;
            foreach (var line in File.ReadLines(path))
            {
                // The header is always the first physical line, dropped even when empty, before
                // SkipEmptyLines is checked.
                if (first && settings.FirstRowIsHeader)
                {
                    first = false;
                    continue;
                }
                first = false;
                if (settings.SkipEmptyLines && line.Trim() == "")
                {
                    continue;
                }
                yield return CsvParser.SplitLine(line, settings.Delimiter);
            }
        }

        private static object ParseValue(string text, Type valueType, IFormatProvider formatProvider)
        {
            if (valueType == typeof(string))
            {
                return text;
            }
            if (valueType == typeof(DateTime))
            {
                // Dates are parsed with the column's format provider and may carry leading or
                // trailing spaces; other types go through Convert.ChangeType with the same
                // provider.
                return DateTime.Parse(text, formatProvider, DateTimeStyles.AllowWhiteSpaces);
            }
            return Convert.ChangeType(text, valueType, formatProvider);
        }
    }
}
