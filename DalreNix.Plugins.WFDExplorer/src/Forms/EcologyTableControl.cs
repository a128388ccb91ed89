/*
 * Shows an ecological function as an editable table, with a year column followed by one column per
 * ecological variable. The rows come from a binding list that exists only once both the knowledge
 * base and the data source are set, and setting either one rebuilds the list and the column
 * captions. The table view calls back into three filters wired in the constructor. A validator
 * checks typed input, a read-only filter greys variables that are unsupported for the current
 * water type, and an invalid-cell filter colours stored values that fail the variable's check.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.WFDExplorer.Binding;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class EcologyTableControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Copied into each new binding list at refresh time. Setting WaterType does not rebuild
        /// the list, but the read-only filter reads this field directly, so a change takes effect
        /// there at once.
        /// </summary>
        private IWaterType waterType;
        private EcologicalFunction ecologicalFunction;
        private EcologicalFunctionBindingList ecologicalFunctionBindingList;
        private IKnowledgeBaseModel knowledgeBase;

        public EcologyTableControl()
        {
            InitializeComponent();

            tableViewEcology.PasteController.PasteBehaviour = TableViewPasteBehaviourOptions.ExpandSelection;
            // The callbacks are attached after InitializeComponent because the designer code sets
            // all three to null.
            tableViewEcology.ReadOnlyCellFilter = TableViewReadOnlyCellFilter;
            tableViewEcology.InvalidCellFilter = TableViewInvalidCellFilter;
            tableViewEcology.InputValidator = TableViewEditorValidator;
        }

        public IKnowledgeBaseModel KnowledgeBaseModel
        {
            get
            {
                return knowledgeBase;
            }
            set
            {
                knowledgeBase = value;
                RefreshEcologyData();
            }
        }

        public EcologicalFunction DataSource
        {
            get
            {
                return ecologicalFunction;
            }
            set
            {
                ecologicalFunction = value;
                RefreshEcologyData();
            }
        }

        private void RefreshEcologyData()
        {
            // The list stays null unless both a knowledge base and a function are present. That
            // leaves the table empty and makes GetEcologicalVariable return null for every column.
            ecologicalFunctionBindingList = ecologicalFunction != null && knowledgeBase != null ? new EcologicalFunctionBindingList(knowledgeBase)
                                            {
                                                EcologicalFunction = ecologicalFunction,
												AllowNew = true,
                                                WaterType = waterType
                                            } : null;
            tableViewEcology.Data = ecologicalFunctionBindingList;

            if (tableViewEcology.Columns.Count > 0)
            {
                tableViewEcology.Columns[0].Caption = Resources.EcologyTableControl_DataSource_Year;

                for (var i = 1; i < tableViewEcology.Columns.Count; i++)
                {
                    if (ecologicalFunctionBindingList != null)
                    {
                        var variable =
                            ecologicalFunctionBindingList.GetEcologicalVariable(
                                i);
                        tableViewEcology.Columns[i].Caption = variable.Name + " [" + variable.Unit + "]";
                    }
                }
            }

            tableViewEcology.RefreshData();
            tableViewEcology.BestFitColumns(false);
        }

        public IWaterType WaterType
        {
            get
            {
                return waterType;
            }
            set
            {
                waterType = value;
            }
        }

        /// <summary>
        /// Returns null when there is no list, and the validator and filters treat that as a column
        /// with no variable rules.
        /// </summary>
        private IEcologicalVariable GetEcologicalVariable(int columnIndex)
        {
            return ecologicalFunctionBindingList != null ? ecologicalFunctionBindingList.GetEcologicalVariable(columnIndex) : null;
        }

        /// <summary>
        /// Year edits get their own uniqueness check, while other columns pass when no variable
        /// maps to them. The error message is built for every value, and the bool carries the
        /// verdict.
        /// </summary>
        private Tuple<string, bool> TableViewEditorValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column.AbsoluteIndex == 0)
            {
                return ValidateYearCellValue(value);
            }
            var ecologicalVariable = GetEcologicalVariable(tableViewCell.Column.AbsoluteIndex);
            var isCellValueValid = ecologicalVariable == null ||
                                   IsCellValueValid(value, ecologicalVariable);
            var errorMessage = GetErrorMessage(value, ecologicalVariable);

            return new Tuple<string, bool>(errorMessage, isCellValueValid);
        }

        private Tuple<string, bool> ValidateYearCellValue(object val)
        {
            var failedValidation = new Tuple<string, bool>("The year entered is not valid.", false);

            if (val == null)
            {
                return failedValidation;
            }

            int year;
            if (!int.TryParse(val.ToString(), out year))
            {
                return failedValidation;
            }

            // The focused row is mapped from display order to list order so the comparison below
            // can skip the row being edited. With rows holding 2001 and 2005, typing 2001 again
            // into the 2001 row passes, while typing 2005 there fails.
            var currentRow = ecologicalFunctionBindingList[ tableViewEcology.GetDataSourceIndexByRowIndex(tableViewEcology.FocusedRowIndex)];

            var yearExists = ecologicalFunctionBindingList.Where(row => row != currentRow).Any(row => row.Year == year);

            if (yearExists)
            {
                return new Tuple<string, bool>("The year is already entered in another row. This is not allowed", false);
            }

            return new Tuple<string, bool>("", true);
        }

        private bool TableViewReadOnlyCellFilter(TableViewCell arg)
        {
            var col = GetEcologicalVariable(arg.Column.AbsoluteIndex);

            // A cell is read-only when its column maps to a variable that the list reports as
            // unsupported for the current water type.
            return col != null && !ecologicalFunctionBindingList.IsEcologicalVariableSupported(waterType, col);
        }

        private bool TableViewInvalidCellFilter(TableViewCell tableViewCell)
        {
            // Read-only cells are never flagged invalid, so unsupported variables show the grey
            // read-only colour rather than tomato.
            if (TableViewReadOnlyCellFilter(tableViewCell))
            {
                return false;
            }

            var ecologicalVariable = GetEcologicalVariable(tableViewCell.Column.AbsoluteIndex);

            var ecologicalFunctionBindingListRow = GetEcologicalFunctionBindingListRow(tableViewCell.RowIndex);

            // This checks the value already stored in the row, not pending input, so values that
            // arrive by paste or from the data source are marked too.
            return ecologicalVariable != null && ecologicalFunctionBindingListRow != null &&  !IsCellValueValid(ecologicalFunctionBindingListRow.GetColumnValue(ecologicalVariable), ecologicalVariable);
        }

        private static string GetErrorMessage(object value, IEcologicalVariable ecologicalVariable)
        {
            float number;
            var isNumber = float.TryParse(value == null ? null : value.ToString(), out number);
            if (!isNumber)
            {
                return string.Format("The value '{0}' isn't a valid value", value);
            }

            // A value equal to the one the message names as the no-data value is rejected before
            // any range text is produced.
            if (number == -999.9f)
            {
                return string.Format("The value can't be of same as the NoDataValue {0}", -999.9f);
            }

            if (ecologicalVariable == null)
            {
                return "";
            }

            // A format of "f" leaves out the whole-number hint. Otherwise, with min 0 and max 10,
            // the text reads "The value should be between 0 and 10 and should be a whole number."
            // G4 keeps at most four significant digits, so 12345.6 shows as 1.235E+04.
            var wholeNumber = ecologicalVariable.Format == "f" ? "" : " and should be a whole number.";
            return string.Format("The value should be between {0:G4} and {1:G4}", ecologicalVariable.MinValue, ecologicalVariable.MaxValue) + wholeNumber;
        }

        private EcologicalFunctionBindingListRow GetEcologicalFunctionBindingListRow(int displayIndex)
        {
            // Out-of-range display indices, negative ones for example, yield null, so the invalid
            // filter leaves those cells unmarked.
            if (displayIndex < 0 || displayIndex >= ecologicalFunctionBindingList.Count)
            {
                return null;
            }

            var dataSourceIndex = tableViewEcology.GetDataSourceIndexByRowIndex(displayIndex);
            return ecologicalFunctionBindingList[dataSourceIndex];
        }

        private static bool IsCellValueValid(object value, IEcologicalVariable ecologicalVariable)
        {
            float number;
            var isNumber = float.TryParse(value == null ? null : value.ToString(), out number);

            // Null or non-numeric text fails here before the variable's own IsValid check is
            // reached.
            return isNumber && ecologicalVariable.IsValid(number);
        }

        #region Additional Required Controls

        private IContainer components;
        private TableView tableViewEcology;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on explicit disposal, and then the
            // base control does its own cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableViewEcology = new ObraZo.Controls.Swf.Table.TableView();
            ((System.ComponentModel.ISupportInitialize)(this.tableViewEcology)).BeginInit();
            this.SuspendLayout();
            // 
            // tableViewEcology
            // 
            this.tableViewEcology.AllowAddNewRow = true;
            this.tableViewEcology.AllowDeleteRow = true;
            this.tableViewEcology.AutoGenerateColumns = true;
            this.tableViewEcology.ColumnAutoWidth = false;
            this.tableViewEcology.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableViewEcology.InputValidator = null;
            this.tableViewEcology.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableViewEcology.InvalidCellFilter = null;
            this.tableViewEcology.Location = new System.Drawing.Point(0, 0);
            this.tableViewEcology.MultipleCellEdit = true;
            this.tableViewEcology.Name = "tableViewEcology";
            this.tableViewEcology.ReadOnly = false;
            this.tableViewEcology.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.tableViewEcology.ReadOnlyCellFilter = null;
            this.tableViewEcology.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableViewEcology.RowSelect = false;
            this.tableViewEcology.ShowRowNumbers = false;
            this.tableViewEcology.Size = new System.Drawing.Size(623, 443);
            this.tableViewEcology.TabIndex = 1;
            // 
            // EcologyTableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableViewEcology);
            this.Name = "EcologyTableControl";
            this.Size = new System.Drawing.Size(623, 443);
            ((System.ComponentModel.ISupportInitialize)(this.tableViewEcology)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
