using System.Collections.Generic;

namespace ObraZo.Utils.Csv.Importer
{
    /// <summary>
    /// How a CSV file is read, and which column each required field comes from.
    /// </summary>
    public class CsvMappingData
    {
        public CsvMappingData()
        {
            Settings = new CsvSettings();
            FieldToColumnMapping = new Dictionary<CsvRequiredField, CsvColumnInfo>();
        }

        public CsvSettings Settings { get; set; }

        /// <summary>
        /// The fields in the order of the columns of the imported table.
        /// </summary>
        public IDictionary<CsvRequiredField, CsvColumnInfo> FieldToColumnMapping { get; set; }
    }
}
