/*
 * Wizard page filled by a CsvDataSelectionControl, which does the mapping work: the data goes
 * straight to it and the mapping is read back from it. Next and Finish are allowed only while the
 * control reports no errors.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ObraZo.Utils.Csv.Importer;

namespace ObraZo.Controls.Swf.Csv
{
    /// <summary>
    /// Wizard page mapping each required field to a column of the CSV file.
    /// </summary>
    public class CsvDataSelectionWizardPage : UserControl, ICsvDataSelectionWizardPage
    {
        private readonly CsvDataSelectionControl csvDataSelectionControl;

        public CsvDataSelectionWizardPage()
        {
            csvDataSelectionControl = new CsvDataSelectionControl { Dock = DockStyle.Fill };
            Controls.Add(csvDataSelectionControl);
        }

        /// <summary>
        /// Read from the control at each call, so it gives the mapping as it stands now.
        /// </summary>
        public IDictionary<CsvRequiredField, CsvColumnInfo> FieldToColumnMapping
        {
            get { return csvDataSelectionControl.FieldToColumnMapping; }
        }

        public void SetData(DataTable dataTable, IEnumerable<CsvRequiredField> requiredFields)
        {
            csvDataSelectionControl.SetData(dataTable, requiredFields);
        }

        /// <summary>
        /// Finishing follows the same rule as moving on.
        /// </summary>
        public bool CanFinish()
        {
            return CanDoNext();
        }

        public bool CanDoNext()
        {
            return !csvDataSelectionControl.HasErrors;
        }

        public bool CanDoPrevious()
        {
            return true;
        }
    }
}
