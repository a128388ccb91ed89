using System;
using System.Globalization;

namespace ObraZo.Utils.Csv.Importer
{
    /// <summary>
    /// The column of a CSV file a field is read from, and the culture its values are written in.
    /// </summary>
    public class CsvColumnInfo
    {
        public CsvColumnInfo(int columnIndex, IFormatProvider formatProvider)
        {
            ColumnIndex = columnIndex;
            FormatProvider = formatProvider ?? CultureInfo.InvariantCulture;
        }

        public int ColumnIndex { get; private set; }

        public IFormatProvider FormatProvider { get; private set; }
    }
}
