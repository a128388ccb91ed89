/*
 * Abstract wizard that reads a CSV file in three steps: choosing the file, then the delimiter and
 * whether the first line holds column names (with a preview of the split table), then mapping each
 * required field to a column. A derived class may replace the mapping page. OnPageShowing counts
 * the settings page as index 1 and the mapping page as index 2. It re-splits the file into
 * CsvTable on those pages and hands the table and the required fields to the mapping page when it
 * shows. The derived class receives the file path, settings and mapping in OnUserFinishedMapping,
 * which runs when the user moves on past the mapping page and again when the dialog finishes, so
 * it can run twice for one import.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Csv;
using ObraZo.Utils.Csv.Importer;

namespace ObraZo.Controls.Swf.Csv
{
    /// <summary>
    /// Wizard reading a CSV file: the file, how its lines are split, and which column each
    /// required field comes from; the derived wizard hands the result to its importer.
    /// </summary>
    public abstract class CsvImportWizardDialog : WizardDialog
    {
        /// <summary>
        /// Must match the order of the AddPage calls in the constructor.
        /// </summary>
        private const int MappingPageIndex = 2;

        private readonly TextBox filePathTextBox;
        private readonly ComboBox delimiterComboBox;
        private readonly CheckBox headerCheckBox;
        private readonly DataGridView settingsPreviewGrid;
        private readonly ICsvDataSelectionWizardPage mappingPage;
        /// <summary>
        /// -1 until a page has shown; lets OnPageShowing tell that the user left the mapping page
        /// forward.
        /// </summary>
        private int shownPageIndex = -1;

        /// <summary>
        /// Same order as the combo box items, since Settings picks the delimiter by the combo's
        /// SelectedIndex; the two lists change together.
        /// </summary>
        private static readonly char[] Delimiters = { ',', ';', '\t', ' ' };

        protected CsvImportWizardDialog()
        {
            Title = "Import CSV";
            WelcomeMessage = "This wizard will allow you to import CSV data.";
            FinishedPageMessage = "Press Finish to import the data.";

            var filePage = new FilePage(this);
            filePathTextBox = new TextBox { Dock = DockStyle.Top };
            var browseButton = new Button { Text = "Browse...", Dock = DockStyle.Top };
            browseButton.Click += (s, e) =>
                                      {
                                          using (var dialog = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" })
                                          {
                                              if (dialog.ShowDialog(this) == DialogResult.OK)
                                              {
                                                  filePathTextBox.Text = dialog.FileName;
                                              }
                                          }
                                      };
            filePage.Controls.Add(browseButton);
            filePage.Controls.Add(filePathTextBox);
            AddPage(filePage, "Select CSV file", "Select the CSV file containing the data");

            var settingsPage = new UserControl();
            delimiterComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
            delimiterComboBox.Items.AddRange(new object[] { "Comma", "Semicolon", "Tab", "Space" });
            // Set before the change handler is attached, so this does not read the file.
            delimiterComboBox.SelectedIndex = 0;
            headerCheckBox = new CheckBox { Text = "First line holds the column names", Checked = true, Dock = DockStyle.Top };
            settingsPreviewGrid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            delimiterComboBox.SelectedIndexChanged += (s, e) => UpdatePreview();
            headerCheckBox.CheckedChanged += (s, e) => UpdatePreview();
            settingsPage.Controls.Add(settingsPreviewGrid);
            settingsPage.Controls.Add(headerCheckBox);
            settingsPage.Controls.Add(delimiterComboBox);
            AddPage(settingsPage, "CSV format settings", "How the values of a line are separated");

            // CreateCsvMappingPage is virtual and runs from this constructor, before a derived
            // class's constructor body, so an override can't use fields that body sets; the page
            // it returns must be a Control to be added.
            mappingPage = CreateCsvMappingPage();
            AddPage((Control) mappingPage, "CSV parse columns", "The column each value is read from");
        }

        public string FilePath
        {
            get { return filePathTextBox.Text; }
            set { filePathTextBox.Text = value; }
        }

        /// <summary>
        /// How the lines of the file are read, as chosen.
        /// </summary>
        public CsvSettings Settings
        {
            // A new object built from the controls at each read.
            get { return new CsvSettings { Delimiter = Delimiters[delimiterComboBox.SelectedIndex], FirstRowIsHeader = headerCheckBox.Checked }; }
        }

        /// <summary>
        /// The values of the file as text, read with the chosen settings.
        /// </summary>
        protected DataTable CsvTable { get; private set; }

        protected virtual ICsvDataSelectionWizardPage CreateCsvMappingPage()
        {
            return new CsvDataSelectionWizardPage();
        }

        /// <summary>
        /// The fields each row must give, mapped on the mapping page.
        /// </summary>
        protected abstract IEnumerable<CsvRequiredField> GetRequiredFields();

        /// <summary>
        /// Called when the user has mapped the columns (moving on, or finishing).
        /// </summary>
        protected abstract void OnUserFinishedMapping(string filePath, CsvMappingData mappingData);

        protected override void OnPageShowing(int index)
        {
            // The settings page refreshes its preview on showing, and the mapping page gets a
            // table read with the latest file and settings.
            if (index == MappingPageIndex - 1 || index == MappingPageIndex)
            {
                UpdatePreview();
            }
            if (index == MappingPageIndex)
            {
                // CsvTable is null here when the file no longer exists.
                mappingPage.SetData(CsvTable, GetRequiredFields().ToList());
            }
            // E.g. going from page 2 to 3 reports the mapping, while going back from 2 to 1 does
            // not.
            if (shownPageIndex == MappingPageIndex && index > MappingPageIndex)
            {
                FinishMapping();
            }
            shownPageIndex = index;
        }

        protected override void OnDialogFinished()
        {
            FinishMapping();
        }

        private void FinishMapping()
        {
            OnUserFinishedMapping(FilePath, new CsvMappingData { Settings = Settings, FieldToColumnMapping = mappingPage.FieldToColumnMapping });
        }

        private void UpdatePreview()
        {
            // The whole file is split again at each call; a missing file empties the preview.
            CsvTable = File.Exists(FilePath) ? new CsvImporter().SplitToTable(FilePath, Settings) : null;
            settingsPreviewGrid.DataSource = CsvTable;
        }

        /// <summary>
        /// The page choosing the file: Next once the file exists.
        /// </summary>
        private class FilePage : UserControl, IWizardPage
        {
            private readonly CsvImportWizardDialog wizard;

            public FilePage(CsvImportWizardDialog wizard)
            {
                this.wizard = wizard;
            }

            public bool CanFinish()
            {
                return false;
            }

            public bool CanDoNext()
            {
                // Checked when Next is asked, so a typed path works as well as a browsed one.
                return File.Exists(wizard.FilePath);
            }

            public bool CanDoPrevious()
            {
                return true;
            }
        }
    }
}
