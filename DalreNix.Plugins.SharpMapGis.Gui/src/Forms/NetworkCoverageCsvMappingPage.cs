/*
 * Wizard page where the user maps CSV columns to network coverage fields and chooses how locations
 * are given. Two radio buttons choose between branch-and-chainage and X/Y, and that choice decides
 * which three required fields the embedded selection control asks for. Changing the choice sends
 * the stored table back to the control with the new field set. The snap tolerance box is enabled
 * only while X/Y is chosen, and it keeps the last value that parsed.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Csv;
using ObraZo.Utils.Csv.Importer;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public partial class NetworkCoverageCsvMappingPage : UserControl, ICsvDataSelectionWizardPage
    {
        /// <summary>
        /// Kept so that a change of location format can reload the same table into the control.
        /// </summary>
        private DataTable dataTable;

        public NetworkCoverageCsvMappingPage()
        {
            InitializeComponent();

            // The default tolerance is 10, shown with up to four significant digits.
            SnapTolerance = 10.0;
            tbToleranceValue.Text = SnapTolerance.ToString("G4");
        }

        public bool CanFinish()
        {
            return CanDoNext();
        }

        /// <summary>
        /// Branch, Chainage and Value when branch/chainage is selected, otherwise X, Y and Value;
        /// Value is a double in both cases.
        /// </summary>
        private IEnumerable<CsvRequiredField> GetRequiredFields()
        {
            if (UseBranchChainageAsCoordinates)
            {
                yield return new CsvRequiredField("Branch", typeof(string));
                yield return new CsvRequiredField("Chainage", typeof(double));
                yield return new CsvRequiredField("Value", typeof(double));
            }
            else
            {
                yield return new CsvRequiredField("X", typeof(double));
                yield return new CsvRequiredField("Y", typeof(double));
                yield return new CsvRequiredField("Value", typeof(double));
            }
        }

        public bool CanDoNext()
        {
            return !csvDataSelectionControl1.HasErrors;
        }

        public bool CanDoPrevious()
        {
            return true;
        }

        public IDictionary<CsvRequiredField, CsvColumnInfo> FieldToColumnMapping
        {
            get { return csvDataSelectionControl1.FieldToColumnMapping; }
        }

        public IEnumerable<CsvFilter> Filters
        {
            get { return csvDataSelectionControl1.Filters; }
        }

        /// <summary>
        /// The fields handed to the control come from GetRequiredFields, which follows the current
        /// radio choice, rather than from requiredFields.
        /// </summary>
        public void SetData(DataTable dataTable, IEnumerable<CsvRequiredField> requiredFields)
        {
            this.dataTable = dataTable;
            
            csvDataSelectionControl1.SetData(dataTable, GetRequiredFields());
        }

        private void rbSelectBranchChainageCoordinates_CheckedChanged(object sender, System.EventArgs e)
        {
            ShowToleranceField(UseBranchChainageAsCoordinates);

            SetData(dataTable, GetRequiredFields());
        }

        /// <summary>
        /// Disables the tolerance label and box when the argument is true (branch/chainage chosen)
        /// and enables them otherwise.
        /// </summary>
        private void ShowToleranceField(bool toleranceVisible)
        {
            if (toleranceVisible)
            {
                labelTolerance.Enabled = false;
                tbToleranceValue.Enabled = false;
            }
            else
            {
                labelTolerance.Enabled = true;
                tbToleranceValue.Enabled = true;
            }
        }

        private void tbToleranceValue_Leave(object sender, System.EventArgs e)
        {
            double snapTolerance;

            // The text is parsed with the current culture. Text that does not parse, such as
            // "abc", is replaced by the previous tolerance, so SnapTolerance keeps its last valid
            // number.
            if (double.TryParse(tbToleranceValue.Text, out snapTolerance))
            {
                SnapTolerance = snapTolerance;
            }
            else
            {
                tbToleranceValue.Text = SnapTolerance.ToString("G4");
            }
        }

        public double SnapTolerance { get; private set; }

        public bool UseBranchChainageAsCoordinates
        {
            get
            {
                return rbSelectBranchChainageCoordinates.Checked;
            }
        }
    }
}
