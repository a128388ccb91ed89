using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ObraZo.Utils.Csv
{
    /// <summary>
    /// Writes a table as CSV text: a header line with the column names, then one line per row.
    /// </summary>
    public static class CommonCsvWriter
    {
        /// <summary>
        /// The table as CSV text; names and values are put between double quotes (doubling the
        /// quotes inside) only when asked for. Values are written in the invariant culture.
        /// </summary>
        public static string WriteToString(DataTable table, bool quoteHeaders, bool quoteValues, char separator)
        {
            var builder = new StringBuilder();
            var separatorText = separator.ToString();
            builder.AppendLine(string.Join(separatorText, table.Columns.Cast<DataColumn>().Select(c => Format(c.ColumnName, quoteHeaders)).ToArray()));
            foreach (DataRow row in table.Rows)
            {
                builder.AppendLine(string.Join(separatorText, row.ItemArray.Select(v => Format(Convert.ToString(v, CultureInfo.InvariantCulture), quoteValues)).ToArray()));
            }
            return builder.ToString();
        }

        private static string Format(string text, bool quote)
        {
            return quote ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}
