using System.Collections.Generic;
using System.Data;
using ObraZo.Utils.Csv.Importer;

namespace ObraZo.Controls.Swf.Csv
{
    /// <summary>
    /// The wizard page where the user tells which column of the CSV file each required field is
    /// read from.
    /// </summary>
    public interface ICsvDataSelectionWizardPage : IWizardPage
    {
        IDictionary<CsvRequiredField, CsvColumnInfo> FieldToColumnMapping { get; }

        /// <summary>
        /// Shows the values of the file (as text) and the fields to map.
        /// </summary>
        void SetData(DataTable dataTable, IEnumerable<CsvRequiredField> requiredFields);
    }
}
