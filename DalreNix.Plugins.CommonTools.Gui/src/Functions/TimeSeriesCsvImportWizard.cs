/*
 * Extends the CSV import wizard for time series. The required fields come from the loaded table's
 * header: the first column as a time and every other column as a double value. When mapping
 * finishes, the file and mapping go to the importer in Data and the names of the mapped value
 * fields are kept. The added settings page shows one attribute row per value column. Finishing the
 * dialog sets the importer's mode from the radio buttons and hands it the attribute rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Csv;
using ObraZo.Utils.Csv.Importer;
using DalreNix.Plugins.CommonTools.Functions;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    /// <summary>
    /// Wizard of the time series CSV importer: the file, its format, the time column and value
    /// columns, then whether the columns become one time series or one each, and their attributes.
    /// </summary>
    public class TimeSeriesCsvImportWizard : CsvImportWizardDialog
    {
        private readonly RadioButton severalFunctionsRadioButton;
        private readonly DataGridView attributesGrid;
        private IList functionAttributeRows;
        /// <summary>
        /// Starts empty, so attribute rows can be created even if mapping never finished.
        /// </summary>
        private List<string> valueColumnNames = new List<string>();

        public TimeSeriesCsvImportWizard()
        {
            Title = Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_CSV_files;
            WelcomeMessage = Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_This_wizard_will_allow_you_to_import_CSV_data;
            FinishedPageMessage = Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_Press_Finish_to_import_the_data_;

            var settingsPage = new UserControl();
            // Checked by default, so a time series per column is the default mode. Both radio
            // buttons sit in the same container and so exclude each other.
            severalFunctionsRadioButton = new RadioButton { Text = "A time series for each value column", Checked = true, Dock = DockStyle.Top };
            var oneFunctionRadioButton = new RadioButton { Text = "One time series with a component for each value column", Dock = DockStyle.Top };
            attributesGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            // The Fill grid is added before the top-docked radio buttons, so it takes the space
            // they leave.
            settingsPage.Controls.Add(attributesGrid);
            settingsPage.Controls.Add(oneFunctionRadioButton);
            settingsPage.Controls.Add(severalFunctionsRadioButton);
            AddPage(settingsPage, Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_Time_series_settings,
                    Resources.TimeSeriesCsvImportWizard_TimeSeriesCsvImportWizard_Choose_your_settings_for_the_imported_time_series);
        }

        /// <summary>
        /// The time in the first column, a value in each other column, named by the header.
        /// </summary>
        protected override IEnumerable<CsvRequiredField> GetRequiredFields()
        {
            var columns = CsvTable == null ? new List<string>() : CsvTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            // For a header of Date, A, B, Date is required as a time and A and B as doubles.
            // Without a table, only a field named "Time" is required.
            yield return new CsvRequiredField(columns.Count > 0 ? columns[0] : "Time", typeof(DateTime));
            foreach (var column in columns.Skip(1))
            {
                yield return new CsvRequiredField(column, typeof(double));
            }
        }

        protected override void OnUserFinishedMapping(string filePath, CsvMappingData mappingData)
        {
            // The first mapped field is taken as the time, so with the fields above the value
            // names are A and B.
            valueColumnNames = mappingData.FieldToColumnMapping.Keys.Skip(1).Select(f => f.Name).ToList();
            var importer = Data as TimeSeriesCsvFileImporter;
            if (importer == null)
            {
                return;
            }
            // Nothing is set on the importer until mapping finishes, and only when Data is a time
            // series CSV importer.
            importer.FilePath = filePath;
            importer.CsvMappingData = mappingData;
        }

        protected override void OnPageShowing(int index)
        {
            base.OnPageShowing(index);
            // The attribute rows are rebuilt from the current value names each time the page at
            // index 3 is shown.
            if (index == 3)
            {
                functionAttributeRows = TimeSeriesCsvFileImporter.CreateFunctionAttributeRows(valueColumnNames);
                attributesGrid.DataSource = functionAttributeRows;
            }
        }

        protected override void OnDialogFinished()
        {
            base.OnDialogFinished();
            var importer = Data as TimeSeriesCsvFileImporter;
            if (importer == null)
            {
                return;
            }
            importer.CsvImporterMode = severalFunctionsRadioButton.Checked ? CsvImporterMode.SeveralFunctionsBasedOnColumns : CsvImporterMode.OneFunction;
            // If that page was never shown, the rows are created here from the value names.
            importer.FunctionAttributeRows = functionAttributeRows ?? TimeSeriesCsvFileImporter.CreateFunctionAttributeRows(valueColumnNames);
        }
    }
}
