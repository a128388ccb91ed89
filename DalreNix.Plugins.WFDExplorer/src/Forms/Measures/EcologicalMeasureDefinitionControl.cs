/*
 * Shows the rules of an ecological measure as rows in an editable table, one column each for the
 * rule's variable, value and percentage flag. Setting KnowledgeBaseModel fills the drop-down for
 * the variable column. Setting EcologicalMeasure binds the table to the definition's Rules, and
 * the AddingNew handler creates each new row. The table then calls three hooks, and each one reads
 * the row's rule through GetEcologicalVariableRule. The input validator checks typed values, the
 * invalid-cell filter flags stored values that fail the same range check, and the read-only filter
 * locks the percentage flag for non-chemical variables.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class EcologicalMeasureDefinitionControl : UserControl
    {
        private EcologicalMeasureDefinition ecologicalMeasureDefinition;
        private IKnowledgeBaseModel knowledgeBaseModel;

        /// <summary>
        /// Used only by InvalidCellFilter, which logs a message for each stored value that fails
        /// validation.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(EcologicalMeasureDefinitionControl));

        /// <summary>
        /// A parsed value equal to this sentinel gets its own message from GetErrorMessage, for
        /// example the text "-999.9" when not in percentage mode.
        /// </summary>
        private const float NoDataValue = -999.9f;

        public EcologicalMeasureDefinitionControl()
        {
            InitializeComponent();

            // The filters and validator below find columns by these first-argument names, so
            // renaming a column here also means changing the GetColumnByName calls.
            tableView1.AddColumn("EcologicalVariable", "Variable");
            tableView1.AddColumn("Value", "Value");
            tableView1.AddColumn("IsPercentage", "Reduction percentage");
            // These hooks run for each cell the table evaluates, so they have to stay cheap and
            // must not throw for rows without a rule.
            tableView1.ReadOnlyCellFilter = ReadOnlyCellFilter;
            tableView1.InvalidCellFilter = InvalidCellFilter;
            tableView1.InputValidator = InputValidator;
        }

        public EcologicalMeasureDefinition EcologicalMeasure
        {
            get
            {
                return ecologicalMeasureDefinition;
            }
            set
            {
                ecologicalMeasureDefinition = value;

                // A null definition gives the binding source a null data source instead of
                // dereferencing null.
                var measureRules = ecologicalMeasureDefinition == null ? null : ecologicalMeasureDefinition.Rules;

                // A fresh BindingSource is built on every set. AllowNew together with the
                // AddingNew handler lets the table's new-row line add EcologicalMeasureRule
                // objects to Rules.
                var bindingSource = new BindingSource
                    {
                        AllowNew = true,
                        DataSource = measureRules
                    };

                bindingSource.AddingNew += BindingSourceAddingNew;

                tableView1.Data = bindingSource;

                // using the custom error messages to check if the correctly formatted value is entered. So the format is 'general' instead of standard 'float'
                tableView1.GetColumnByName("Value").DisplayFormat = "G";
            }
        }


        public IKnowledgeBaseModel KnowledgeBaseModel
        {
            get
            {
                return knowledgeBaseModel;
            }
            set
            {
                knowledgeBaseModel = value;

                // A null model only clears the field, so the variable column keeps whichever
                // editor an earlier model installed.
                if (knowledgeBaseModel == null)
                {
                    return;
                }

                // The drop-down offers only the model's supported control variables, the same list
                // that BindingSourceAddingNew takes its default from.
                tableView1.GetColumnByName("EcologicalVariable").Editor =
                    new ComboBoxTypeEditor
                        {
                            Items = knowledgeBaseModel.SupportedControlVariables
                        };
            }
        }

        private void BindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // A new row defaults to the first supported variable. It gets null when no model is
            // set or when the model supports no variables.
            var ecologicalVariable = knowledgeBaseModel != null
                                         ? knowledgeBaseModel.SupportedControlVariables.FirstOrDefault()
                                         : null;

            e.NewObject = new EcologicalMeasureRule
                {
                    EcologicalVariable = ecologicalVariable
                };
        }

        /// <summary>
        /// Returns a message and a validity flag for a value typed into a cell. Cells outside the
        /// Value column always pass with an empty message. In a Value cell, a row with no rule or
        /// no variable accepts anything. Otherwise IsCellValueValid applies the percentage range or
        /// the variable's range. The message is built whether or not the value passes.
        /// </summary>
        private ObraZo.Utils.Tuple<string, bool> InputValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column.AbsoluteIndex != tableView1.GetColumnByName("Value").DisplayIndex)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            EcologicalMeasureRule ecologicalRule = GetEcologicalVariableRule(tableViewCell.RowIndex);

            IEcologicalVariable ecologicalVariable = ecologicalRule != null ? ecologicalRule.EcologicalVariable : null;

            // The short-circuit means ecologicalRule is non-null whenever IsCellValueValid is
            // reached, because a non-null variable implies a rule.
            bool isCellValueValid = ecologicalVariable == null || IsCellValueValid(value, ecologicalVariable, ecologicalRule.IsPercentage);

            bool isPercentage = ecologicalRule != null && ecologicalRule.IsPercentage;

            string errorMessage = GetErrorMessage(value, ecologicalVariable, isPercentage);

            return new ObraZo.Utils.Tuple<string, bool>(errorMessage, isCellValueValid);
        }

        /// <summary>
        /// Parses with float.TryParse, which uses the current culture. In percentage mode both
        /// bounds are exclusive: 50 passes, while 0 and 100 fail. Otherwise the variable's own
        /// IsValid decides. Null or unparsable text such as "abc" fails in both modes.
        /// </summary>
        private static bool IsCellValueValid(object value, IEcologicalVariable ecologicalVariable, bool percentage)
        {
            float floatValue = 0;
            bool isFloat = value != null && float.TryParse(value.ToString(), out floatValue);

            return isFloat && (!percentage ? ecologicalVariable.IsValid(floatValue) : (floatValue > 0 && floatValue < 100));
        }

        /// <summary>
        /// Returns true for a Value cell whose stored rule value fails IsCellValueValid, and logs
        /// the matching message each time. Other columns, rows without a rule and rules without a
        /// variable are never flagged.
        /// </summary>
        private bool InvalidCellFilter(TableViewCell tableViewCell)
        {
            if (tableViewCell.Column != tableView1.GetColumnByName("Value"))
            {
                return false;
            }

            if (ReadOnlyCellFilter(tableViewCell))
            {
                return false;
            }

            EcologicalMeasureRule ecologicalRule = GetEcologicalVariableRule(tableViewCell.RowIndex);

            // Despite its name, this flag is true when the stored value fails the check.
            bool tableCellValueIsValid = ecologicalRule != null && ecologicalRule.EcologicalVariable != null &&
                                         !IsCellValueValid(ecologicalRule.Value, ecologicalRule.EcologicalVariable, ecologicalRule.IsPercentage);

            if (tableCellValueIsValid)
            {
                string message = GetErrorMessage(ecologicalRule.Value, ecologicalRule.EcologicalVariable, ecologicalRule.IsPercentage);
                Log.Error(message);
            }

            return tableCellValueIsValid;
        }

        private EcologicalMeasureRule GetEcologicalVariableRule(int rowIndex)
        {
            // The table reports a row with no backing item, such as the new-row line, as
            // int.MinValue. That row maps to no rule.
            int dataSourceIndex = tableView1.GetDataSourceIndexByRowIndex(rowIndex);
            if (dataSourceIndex == int.MinValue)
            {
                return null;
            }

            return ecologicalMeasureDefinition.Rules[dataSourceIndex];
        }

        /// <summary>
        /// Locks the IsPercentage cell when the row's variable belongs to a group other than
        /// "Chemical". Rows with no rule or no variable stay editable.
        /// </summary>
        private bool ReadOnlyCellFilter(TableViewCell arg)
        {
            if (arg.Column != tableView1.GetColumnByName("IsPercentage"))
            {
                return false;
            }

            var rule = GetEcologicalVariableRule(arg.RowIndex);

            // other variables than chemical are not allowed to switch format
            var readOnly = rule != null && rule.EcologicalVariable != null && rule.EcologicalVariable.Group != "Chemical";

            // The filter also changes data: any time it evaluates a locked row, it resets a set
            // percentage flag, so a non-chemical rule cannot keep one.
            if (readOnly && rule.IsPercentage)
            {
                // change back automatically
                rule.IsPercentage = false;
            }

            return readOnly;
        }

        /// <summary>
        /// Checks in a fixed order and returns the first message that applies. The order is:
        /// unparsable value, then percentage range, then the NoDataValue match, then an empty
        /// string when there is no variable, and last the variable's range. In percentage mode, a
        /// parsable value always gets the 0 to 100 text.
        /// </summary>
        private static string GetErrorMessage(object value, IEcologicalVariable ecologicalVariable, bool percentage)
        {
            float floatValue;
            string variableName = ecologicalVariable != null ? ecologicalVariable.Name : "-";

            if (value == null || !float.TryParse(value.ToString(), out floatValue))
            {
                return string.Format("The value for {0} '{1}' isn't a valid value", variableName, value);
            }

            if (percentage)
            {
                const int minPercentage = 0;
                const int maxPercentage = 100;
                return string.Format("The value for {0} should be between {1} and {2}.", variableName, minPercentage,
                                     maxPercentage);
            }

            if (floatValue == NoDataValue)
            {
                return string.Format("The value for {0} can't be of same as the NoDataValue {1}", variableName,
                                     NoDataValue);
            }

            if (ecologicalVariable == null)
            {
                return "";
            }

            // Only the format "f" omits the whole-number note. Any other format string adds it.
            var integerString = ecologicalVariable.Format == "f" ? "" : " and should be a whole number.";

            // G4 keeps four significant digits, so a range of 0.123456 to 1234.56 reads "between
            // 0.1235 and 1235".
            return string.Format("The value for {0} should be between {1:G4} and {2:G4}", variableName,
                                 ecologicalVariable.MinValue, ecologicalVariable.MaxValue) +
                   integerString;
        }
    }
}
