/*
 * Edits one measure cost report: a rate box in percent, a radio pair choosing between measure
 * collections and single measures, an editable cost table for the chosen kind, a select-all box
 * and three read-only totals. Assigning Data moves the two report subscriptions from the old
 * report to the new one and then refreshes every part of the screen. Report events, radio changes,
 * rate edits and the select-all box each lead to some mix of three steps: rebuilding the bound
 * rows, syncing the select-all box and calling CalculateReport to refill the totals. The
 * selectingUnselectingAll flag, and detaching the checkbox handler while its state is synced, keep
 * these paths from feeding back into each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts
{
    public class MeasureCostReportView : UserControl, IView
    {
        /// <summary>
        /// Last rate text that passed validation or was set from Data; pressing Escape in the rate
        /// box puts this text back.
        /// </summary>
        private string bufferedRateValue;
        /// <summary>
        /// True only while the select-all handler writes IsActive on every item; the
        /// property-changed callback ignores any events that arrive while it is set, and the
        /// handler refreshes once at the end.
        /// </summary>
        private bool selectingUnselectingAll;
        /// <summary>
        /// Report shown by this view, set through Data; while it is null the control is disabled
        /// and both tables are empty.
        /// </summary>
        private MeasureCostReport measureCostReport;

        /// <summary>
        /// Held in fields so that the same instances can be unsubscribed when Data changes and
        /// switched off in Dispose.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> measureCostReportCollectionChangedDelayedEventHandler;
        private readonly DelayedEventHandler<PropertyChangedEventArgs> measureCostReportPropertyChangedDelayedEventHandler;

        public MeasureCostReportView()
        {
            InitializeComponent();

            // Both tables get the same eight columns; the last argument only chooses the captions
            // of the Name and LongName columns.
            InitializeMeasureCostTableView(measureCollectionCostDefinitionTableView, 
                measureCollectionCostDefinitionBindingSource, true);
            InitializeMeasureCostTableView(measureDefinitionCostDefinitionTableView, 
                measureDefinitionCostDefinitionBindingSource, false);

            // Each table gets its own invalid-cell filter because each filter reads a different
            // binding source and wrapper type.
            measureCollectionCostDefinitionTableView.InvalidCellFilter += InvalidCellFilterMeasureCollections;
            measureDefinitionCostDefinitionTableView.InvalidCellFilter += InvalidCellFilterMeasureDefinitions;
            
            // When items are added to or removed from the report, the rows are rebuilt first, then
            // the select-all box is synced to the new items, then the totals are recomputed.
            measureCostReportCollectionChangedDelayedEventHandler = new DelayedEventHandler<EventArgs>((sender, e) =>
            {
                UpdateMeasureCostDefinitionTableViews();
                UpdateSelectUnselectAllCheckBox();
                PerformReportCalculation();    
            })
            {
                SynchronizingObject = this,
                FireLastEventOnly = true
            };

            measureCostReportPropertyChangedDelayedEventHandler = 
                new DelayedEventHandler<PropertyChangedEventArgs>((sender, e) =>
                {
                    if (selectingUnselectingAll)
                    {
                        return;
                    }

                    // A Name or LongName change affects only displayed text, so the rows are
                    // rebuilt and the totals are not recomputed.
                    if (e.PropertyName == "Name" || e.PropertyName == "LongName")
                    {
                        UpdateMeasureCostDefinitionTableViews();
                        return;
                    }

                    // A change of IsActive can change whether every item is active, so the
                    // select-all box is synced and then falls through to recalculation; any other
                    // property only recomputes the totals.
                    if (e.PropertyName == "IsActive")
                    {
                        UpdateSelectUnselectAllCheckBox();
                    }

                    PerformReportCalculation();
                })
                {
                    SynchronizingObject = this,
                    FireLastEventOnly = true
                };
        }

        /// <summary>
        /// The getter returns the current report; the setter casts its value, so any non-null value
        /// that is not a MeasureCostReport throws.
        /// </summary>
        public object Data
        {
            get
            {
                return measureCostReport;
            }
            set
            {
                // The old report is unsubscribed first, so it can no longer refresh this view
                // after it has been replaced.
                if (measureCostReport != null)
                {
                    measureCostReport.CollectionChanged -= measureCostReportCollectionChangedDelayedEventHandler;
                    measureCostReport.PropertyChanged -= measureCostReportPropertyChangedDelayedEventHandler;
                }

                measureCostReport = (MeasureCostReport)value;
                
                if (measureCostReport != null)
                {
                    measureCostReport.CollectionChanged += measureCostReportCollectionChangedDelayedEventHandler;
                    measureCostReport.PropertyChanged += measureCostReportPropertyChangedDelayedEventHandler;
                }
                
                // Rate is stored as a fraction and shown as a percentage, so a Rate of 0.045 is
                // shown as "4.5" in the current culture; a null report shows "0".
                textBoxRate.Text = measureCostReport != null
                                       ? (measureCostReport.Rate*100).ToString(CultureInfo.CurrentCulture)
                                       : "0";
                bufferedRateValue = textBoxRate.Text;
                
                Enabled = measureCostReport != null;

                // Setting the collection radio first raises its CheckedChanged handler, which
                // writes back the same report type and refreshes the tables; the calls that follow
                // then refresh everything once more for the null case, where that handler returns
                // early.
                UpdateMeasureCostTypeRadioButtons();
                UpdateMeasureCostDefinitionTableViewVisibility();
                UpdateMeasureCostDefinitionTableViews();
                UpdateSelectUnselectAllCheckBox();

                PerformReportCalculation();
            }
        }
        
        /// <summary>
        /// Always returns the Costs resource; assigned values are ignored.
        /// </summary>
        public Image Image
        {
            get
            {
                return Resources.Costs;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Intentionally does nothing for this view.
        /// </summary>
        public void EnsureVisible(object item) { }

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Explicit IView member that reports the control's own Visible value.
        /// </summary>
        bool IView.Visible
        {
            get { return Visible; }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so this branch runs on every
            // disposing call and both report handlers are switched off and disposed.
            if (disposing && (components != null))
            {
                measureCostReportCollectionChangedDelayedEventHandler.Enabled = false;
                measureCostReportCollectionChangedDelayedEventHandler.Dispose();

                measureCostReportPropertyChangedDelayedEventHandler.Enabled = false;
                measureCostReportPropertyChangedDelayedEventHandler.Dispose();

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are added in a fixed order, giving absolute indexes 0 IsActive, 1 Name, 2
        /// LongName, 3 InvestmentCosts, 4 InvestmentCostsDepreciationPeriod, 5 MaintenanceCosts, 6
        /// LandCosts, 7 LandCostsDepreciationPeriod. The tooltip indexes below, InputValidator
        /// (index above 2) and both invalid-cell filters (indexes 4 and 7) depend on this order, so
        /// inserting a column means updating all of them.
        /// </summary>
        private static void InitializeMeasureCostTableView(TableView measureCostTableView, 
            BindingSource measureCostBindingSource, bool isMeasureCollectionCosts)
        {
            measureCostTableView.Data = measureCostBindingSource;
            
            measureCostTableView.AddColumn("IsActive", " ");
            measureCostTableView.AddColumn("Name", 
                isMeasureCollectionCosts 
                    ? Resources.MeasureCostReportView_Caption_measure_collection_id 
                    : Resources.MeasureCostReportView_Caption_measure_id);
            measureCostTableView.AddColumn("LongName",
                isMeasureCollectionCosts
                    ? Resources.MeasureCostReportView_Caption_measure_collection_name
                    : Resources.MeasureCostReportView_Caption_measure_name);
            measureCostTableView.AddColumn("InvestmentCosts",
                Resources.MeasureCostReportView_Caption_investment_costs);
            measureCostTableView.AddColumn("InvestmentCostsDepreciationPeriod", 
                Resources.MeasureCostReportView_Caption_depreciation_period_investment);
            measureCostTableView.AddColumn("MaintenanceCosts", 
                Resources.MeasureCostReportView_Caption_maintenance_costs);
            measureCostTableView.AddColumn("LandCosts", 
                Resources.MeasureCostReportView_Caption_land_costs);
            measureCostTableView.AddColumn("LandCostsDepreciationPeriod", 
                Resources.MeasureCostReportView_Caption_depreciation_period_land_costs);

            measureCostTableView.Columns[3].ToolTip = Resources.MeasureCostReportView_Tooltip_investment_costs;
            measureCostTableView.Columns[4].ToolTip = Resources.MeasureCostReportView_Tooltip_depreciation_period_investment_costs;
            measureCostTableView.Columns[5].ToolTip = Resources.MeasureCostReportView_Tooltip_maintenance_costs;
            measureCostTableView.Columns[6].ToolTip = Resources.MeasureCostReportView_Tooltip_land_costs;
            measureCostTableView.Columns[7].ToolTip = Resources.MeasureCostReportView_Tooltip_depreciation_period_land_costs;

            // One static validator is shared by both tables because both tables have the same
            // column layout.
            measureCostTableView.InputValidator += InputValidator;

            measureCostTableView.BestFitColumns(false);
        }

        /// <summary>
        /// A null report clears both radio buttons, so neither report type appears selected.
        /// </summary>
        private void UpdateMeasureCostTypeRadioButtons()
        {
            if (measureCostReport == null)
            {
                radioButtonMeasureCollection.Checked = false;
                radioButtonMeasure.Checked = false;
            }
            else
            {
                radioButtonMeasureCollection.Checked = measureCostReport.MeasureCostReportType ==
                                                       MeasureCostReportType.MeasureCollections;
                radioButtonMeasure.Checked = measureCostReport.MeasureCostReportType ==
                                             MeasureCostReportType.Measures;
            }
        }

        /// <summary>
        /// Both tables are docked to fill the same panel, so exactly one is shown for a report and
        /// neither is shown without one.
        /// </summary>
        private void UpdateMeasureCostDefinitionTableViewVisibility()
        {
            if (measureCostReport == null)
            {
                measureCollectionCostDefinitionTableView.Visible = false;
                measureDefinitionCostDefinitionTableView.Visible = false;
            }
            else if (measureCostReport.MeasureCostReportType == MeasureCostReportType.MeasureCollections)
            {
                measureCollectionCostDefinitionTableView.Visible = true;
                measureDefinitionCostDefinitionTableView.Visible = false;
            }
            else
            {
                measureDefinitionCostDefinitionTableView.Visible = true;
                measureCollectionCostDefinitionTableView.Visible = false;
            }
        }

        private void UpdateMeasureCostDefinitionTableViews()
        {
            // Both sources are cleared and unbound first, so the table for the inactive kind ends
            // up empty and its invalid-cell filter's cast yields null.
            measureCollectionCostDefinitionBindingSource.Clear();
            measureCollectionCostDefinitionBindingSource.DataSource = null;
            measureDefinitionCostDefinitionBindingSource.Clear();
            measureDefinitionCostDefinitionBindingSource.DataSource = null;

            if (measureCostReport == null)
            {
                return;
            }
            
            // Only the list of the active kind is bound. ToList takes a snapshot of the wrappers,
            // so items added or removed later only appear after another rebuild, which the
            // CollectionChanged handler triggers.
            if (measureCostReport.MeasureCostReportType == MeasureCostReportType.MeasureCollections)
            {
                // Items are wrapped for display.
                measureCollectionCostDefinitionBindingSource.DataSource =
                    measureCostReport.MeasureCollectionCostDefinitions.Select(
                        mccd => new MeasureCollectionCostDefinitionWrapper(mccd)).ToList();
            }
            else
            {
                measureDefinitionCostDefinitionBindingSource.DataSource =
                    measureCostReport.MeasureDefinitionCostDefinitions.Select(
                        mdcd => new MeasureDefinitionCostDefinitionWrapper(mdcd)).ToList();
            }
            
            // Column widths are refitted after every rebuild because the cell contents have
            // changed.
            measureCollectionCostDefinitionTableView.BestFitColumns(false);
            measureDefinitionCostDefinitionTableView.BestFitColumns(false);
        }

        /// <summary>
        /// Syncs the box to whether every item of the active kind is active; for an empty list All
        /// returns true, so the box shows as checked. With no report the box is left unchanged.
        /// </summary>
        private void UpdateSelectUnselectAllCheckBox()
        {
            if (measureCostReport == null)
            {
                return;
            }
            
            // The handler is detached while Checked is set, because otherwise syncing the display
            // would write that state to every item's IsActive.
            checkBoxSelectUnselectAll.CheckedChanged -= CheckBoxSelectUnselectAllCheckedChanged;
            checkBoxSelectUnselectAll.Checked = measureCostReport.MeasureCostReportType == 
                MeasureCostReportType.MeasureCollections
                    ? measureCostReport.MeasureCollectionCostDefinitions.All(mccd => mccd.IsActive)
                    : measureCostReport.MeasureDefinitionCostDefinitions.All(mdcd => mdcd.IsActive);
            checkBoxSelectUnselectAll.CheckedChanged += CheckBoxSelectUnselectAllCheckedChanged;
        }

        /// <summary>
        /// Without a report, a new MeasureCostReportResult is shown instead. Each total is rounded
        /// to two decimals and formatted with the invariant culture, so 1234.567 is shown as
        /// "1234.57" whatever the user's locale.
        /// </summary>
        private void PerformReportCalculation()
        {
            var report = measureCostReport != null 
                ? measureCostReport.CalculateReport() 
                : new MeasureCostReportResult();

            textBoxInvestment.Text = Math.Round(report.InvestmentCosts, 2).ToString(CultureInfo.InvariantCulture);
            textBoxLandCosts.Text = Math.Round(report.LandCosts, 2).ToString(CultureInfo.InvariantCulture);
            textBoxAnnualCosts.Text = Math.Round(report.AnnualCosts, 2).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the collection radio has this handler; both buttons share the General group box, so
        /// checking "Measure" unchecks the collection button and also comes here. This handler
        /// refreshes the tables and the select-all box but does not call PerformReportCalculation
        /// itself.
        /// </summary>
        private void RadioButtonMeasureCollectionCheckedChanged(object sender, EventArgs e)
        {
            if (measureCostReport == null)
            {
                return;
            }

            measureCostReport.MeasureCostReportType = radioButtonMeasureCollection.Checked
                                                          ? MeasureCostReportType.MeasureCollections
                                                          : MeasureCostReportType.Measures;
            
            UpdateMeasureCostDefinitionTableViewVisibility();
            UpdateMeasureCostDefinitionTableViews();
            UpdateSelectUnselectAllCheckBox();
        }

        /// <summary>
        /// Writes the box's state to IsActive on every item of the active kind while the flag is
        /// set, then rebuilds the rows so the IsActive cells show the new state and recomputes the
        /// totals once.
        /// </summary>
        private void CheckBoxSelectUnselectAllCheckedChanged(object sender, EventArgs e)
        {
            selectingUnselectingAll = true;
            if (measureCostReport.MeasureCostReportType == MeasureCostReportType.MeasureCollections)
            {
                foreach (var measureCollectionCostDefinition in measureCostReport.MeasureCollectionCostDefinitions)
                {
                    measureCollectionCostDefinition.IsActive = checkBoxSelectUnselectAll.Checked;
                }
            }
            else
            {
                foreach (var measureDefinitionCostDefinition in measureCostReport.MeasureDefinitionCostDefinitions)
                {
                    measureDefinitionCostDefinition.IsActive = checkBoxSelectUnselectAll.Checked;
                }
            }
            selectingUnselectingAll = false;

            UpdateMeasureCostDefinitionTableViews();
            PerformReportCalculation();
        }

        /// <summary>
        /// Returns a message and an accept flag. Only the five cost columns after index 2 are
        /// checked: "abc" gets the invalid-value message, "-5" gets the larger-than-zero message,
        /// and "0" or "12.5" are accepted. IsActive, Name and LongName are accepted unchanged.
        /// </summary>
        private static ObraZo.Utils.Tuple<string, bool> InputValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column.AbsoluteIndex > 2)
            {
                float convertedValue;
                // Parsing uses the current culture here, as the rate box does, while the summary
                // fields format with the invariant culture.
                if (!float.TryParse(value.ToString(), out convertedValue))
                {
                    return new ObraZo.Utils.Tuple<string, bool>(
                        Resources.MeasureCostReportView_The_value_is_invalid, false);
                }
                else if (convertedValue < 0)
                {
                    return new ObraZo.Utils.Tuple<string, bool>(
                        Resources.MeasureCostReportView_The_value_should_be_larger_than_zero, false);
                }
            }

            return new ObraZo.Utils.Tuple<string, bool>(String.Empty, true);
        }

        /// <summary>
        /// Flags a depreciation period cell (column 4 or 7) so that the table paints it with its
        /// invalid-cell color when the matching cost is nonzero but its period is zero. For
        /// example, InvestmentCosts 500 with period 0 flags column 4, while cost 0 with period 0
        /// flags nothing.
        /// </summary>
        private bool InvalidCellFilterMeasureCollections(TableViewCell tableViewCell)
        {
            if (tableViewCell.Column.AbsoluteIndex != 4 &&
                tableViewCell.Column.AbsoluteIndex != 7)
            {
                return false;
            }

            var measureCollectionCostDefinitions =
                measureCollectionCostDefinitionBindingSource.DataSource as
                    IEnumerable<MeasureCollectionCostDefinitionWrapper>;
            
            if (measureCollectionCostDefinitions == null)
            {
                return false;
            }

            // Row indexes outside the bound list are rejected before they are mapped.
            if (tableViewCell.RowIndex < 0 || tableViewCell.RowIndex >= measureCollectionCostDefinitions.Count())
            {
                return false;
            }

            // Column sorting is allowed, so the visible row index is mapped to the data source
            // index before the wrapper is looked up.
            var dataSourceIndex = measureCollectionCostDefinitionTableView
                .GetDataSourceIndexByRowIndex(tableViewCell.RowIndex);
            
            var rowObject = measureCollectionCostDefinitions.ElementAt(dataSourceIndex);

            if (tableViewCell.Column.AbsoluteIndex == 4 &&
                rowObject.InvestmentCosts != 0 && rowObject.InvestmentCostsDepreciationPeriod == 0)
            {
                return true;
            }

            if (tableViewCell.Column.AbsoluteIndex == 7 &&
                rowObject.LandCosts != 0 && rowObject.LandCostsDepreciationPeriod == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as the collection filter, applied to the measure table and its own binding
        /// source and wrapper type.
        /// </summary>
        private bool InvalidCellFilterMeasureDefinitions(TableViewCell tableViewCell)
        {
            if (tableViewCell.Column.AbsoluteIndex != 4 &&
                tableViewCell.Column.AbsoluteIndex != 7)
            {
                return false;
            }

            var measureDefinitionCostDefinitions =
                measureDefinitionCostDefinitionBindingSource.DataSource as
                    IEnumerable<MeasureDefinitionCostDefinitionWrapper>;

            if (measureDefinitionCostDefinitions == null)
            {
                return false;
            }

            if (tableViewCell.RowIndex < 0 || tableViewCell.RowIndex >= measureDefinitionCostDefinitions.Count())
            {
                return false;
            }

            var dataSourceIndex = measureDefinitionCostDefinitionTableView
                .GetDataSourceIndexByRowIndex(tableViewCell.RowIndex);

            var rowObject = measureDefinitionCostDefinitions.ElementAt(dataSourceIndex);

            if (tableViewCell.Column.AbsoluteIndex == 4 &&
                rowObject.InvestmentCosts != 0 && rowObject.InvestmentCostsDepreciationPeriod == 0)
            {
                return true;
            }

            if (tableViewCell.Column.AbsoluteIndex == 7 &&
                rowObject.LandCosts != 0 && rowObject.LandCostsDepreciationPeriod == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only after TextBoxRateValidating has accepted the text. If conversion throws, rate
        /// stays 0 and the finally block still stores it. Otherwise "4.50" is stored as a Rate of
        /// 0.045 and the box is rewritten as "4.5".
        /// </summary>
        private void TextBoxRateValidated(object sender, EventArgs e)
        {
            if (measureCostReport == null)
            {
                return;
            }

            var rate = 0f;
            try
            {
                rate = Convert.ToSingle(textBoxRate.Text, CultureInfo.CurrentCulture);
            }
            catch (Exception) {}
            finally
            {
                measureCostReport.Rate = rate / 100;
                textBoxRate.Text = rate.ToString(CultureInfo.CurrentCulture);
                PerformReportCalculation();
            }
        }

        /// <summary>
        /// Empty, unparseable or negative text puts an error icon beside the percent label and
        /// cancels validation, so focus stays in the box; accepted text is buffered for Escape and
        /// any error is cleared.
        /// </summary>
        private void TextBoxRateValidating(object sender, CancelEventArgs e)
        {
            var possibleRateValue = textBoxRate.Text;
            if (String.IsNullOrEmpty(possibleRateValue))
            {
                rateErrorProvider.SetError(labelRatePercent,
                                           Resources.MeasureCostReportView_The_value_is_invalid);
                e.Cancel = true;
                return;
            }

            float rateValue;
            if (!float.TryParse(possibleRateValue, out rateValue))
            {
                rateErrorProvider.SetError(labelRatePercent,
                                           Resources.MeasureCostReportView_The_value_is_invalid);
                e.Cancel = true;
                return;
            }

            if (rateValue < 0)
            {
                rateErrorProvider.SetError(labelRatePercent,
                                           Resources.MeasureCostReportView_The_value_should_be_larger_than_zero);
                e.Cancel = true;
                return;
            }

            bufferedRateValue = possibleRateValue;
            rateErrorProvider.Clear();
        }

        private void TextBoxRateKeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape; when a buffered value exists, the last accepted text is
            // restored, the error is cleared and focus is requested for the rate label.
            if (e.KeyChar == 27 && !String.IsNullOrEmpty(bufferedRateValue))
            {
                textBoxRate.Text = bufferedRateValue;
                rateErrorProvider.Clear();
                labelRate.Focus();
            }
        }

        #region Designer Code

        /// <summary>
        /// Owns the error provider and both binding sources; Dispose uses it to release them.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private RadioButton radioButtonMeasure;
        private RadioButton radioButtonMeasureCollection;
        private Label labelRate;
        private TextBox textBoxRate;
        private GroupBox groupBoxSummary;
        private GroupBox groupBoxGeneral;
        private Label labelAnnualCosts;
        private Label labelLandCosts;
        private Label labelInvestment;
        private TextBox textBoxAnnualCosts;
        private TextBox textBoxLandCosts;
        private TextBox textBoxInvestment;
        private TableView measureDefinitionCostDefinitionTableView;
        private Panel panelMeasureCostDefinitionTableViews;
        private TableView measureCollectionCostDefinitionTableView;
        private BindingSource measureCollectionCostDefinitionBindingSource;
        private BindingSource measureDefinitionCostDefinitionBindingSource;
        private Label labelAnnualCostsKeYear;
        private Label labelLandCostsKe;
        private Label labelInvestmentCostsKe;
        private Label labelRatePercent;
        private CheckBox checkBoxSelectUnselectAll;
        private ErrorProvider rateErrorProvider;
        
        /// <summary>
        /// Builds a two-column layout: the General group sits in a fixed 175-pixel left column
        /// beside the summary group, the select-all box sits in a 22-pixel row, and the table panel
        /// fills the rest. The binding sources start out bound to the wrapper types, so the tables
        /// know the row schema before any report is assigned.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tableLayoutPanel = new TableLayoutPanel();
            groupBoxSummary = new GroupBox();
            labelAnnualCostsKeYear = new Label();
            labelLandCostsKe = new Label();
            labelInvestmentCostsKe = new Label();
            textBoxAnnualCosts = new TextBox();
            textBoxLandCosts = new TextBox();
            textBoxInvestment = new TextBox();
            labelAnnualCosts = new Label();
            labelLandCosts = new Label();
            labelInvestment = new Label();
            groupBoxGeneral = new GroupBox();
            labelRatePercent = new Label();
            labelRate = new Label();
            radioButtonMeasureCollection = new RadioButton();
            textBoxRate = new TextBox();
            radioButtonMeasure = new RadioButton();
            panelMeasureCostDefinitionTableViews = new Panel();
            measureCollectionCostDefinitionTableView = new TableView();
            measureDefinitionCostDefinitionTableView = new TableView();
            checkBoxSelectUnselectAll = new CheckBox();
            rateErrorProvider = new ErrorProvider(components);
            measureCollectionCostDefinitionBindingSource = new BindingSource(components);
            measureDefinitionCostDefinitionBindingSource = new BindingSource(components);
            tableLayoutPanel.SuspendLayout();
            groupBoxSummary.SuspendLayout();
            groupBoxGeneral.SuspendLayout();
            panelMeasureCostDefinitionTableViews.SuspendLayout();
            ((ISupportInitialize)measureCollectionCostDefinitionTableView).BeginInit();
            ((ISupportInitialize)measureDefinitionCostDefinitionTableView).BeginInit();
            ((ISupportInitialize)rateErrorProvider).BeginInit();
            ((ISupportInitialize)measureCollectionCostDefinitionBindingSource).BeginInit();
            ((ISupportInitialize)measureDefinitionCostDefinitionBindingSource).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 2;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 175F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(groupBoxSummary, 1, 0);
            tableLayoutPanel.Controls.Add(groupBoxGeneral, 0, 0);
            tableLayoutPanel.Controls.Add(panelMeasureCostDefinitionTableViews, 0, 2);
            tableLayoutPanel.Controls.Add(checkBoxSelectUnselectAll, 0, 1);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 3;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 125F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel.Size = new Size(671, 408);
            tableLayoutPanel.TabIndex = 0;
            // 
            // groupBoxSummary
            // 
            groupBoxSummary.Controls.Add(labelAnnualCostsKeYear);
            groupBoxSummary.Controls.Add(labelLandCostsKe);
            groupBoxSummary.Controls.Add(labelInvestmentCostsKe);
            groupBoxSummary.Controls.Add(textBoxAnnualCosts);
            groupBoxSummary.Controls.Add(textBoxLandCosts);
            groupBoxSummary.Controls.Add(textBoxInvestment);
            groupBoxSummary.Controls.Add(labelAnnualCosts);
            groupBoxSummary.Controls.Add(labelLandCosts);
            groupBoxSummary.Controls.Add(labelInvestment);
            groupBoxSummary.Dock = DockStyle.Fill;
            groupBoxSummary.Location = new Point(178, 3);
            groupBoxSummary.Name = "groupBoxSummary";
            groupBoxSummary.Size = new Size(490, 119);
            groupBoxSummary.TabIndex = 1;
            groupBoxSummary.TabStop = false;
            groupBoxSummary.Text = "Summary of costs";
            // 
            // labelAnnualCostsKeYear
            // 
            labelAnnualCostsKeYear.AutoSize = true;
            labelAnnualCostsKeYear.Location = new Point(142, 76);
            labelAnnualCostsKeYear.Name = "labelAnnualCostsKeYear";
            labelAnnualCostsKeYear.Size = new Size(44, 13);
            labelAnnualCostsKeYear.TabIndex = 13;
            labelAnnualCostsKeYear.Text = "ke/year";
            // 
            // labelLandCostsKe
            // 
            labelLandCostsKe.AutoSize = true;
            labelLandCostsKe.Location = new Point(142, 50);
            labelLandCostsKe.Name = "labelLandCostsKe";
            labelLandCostsKe.Size = new Size(19, 13);
            labelLandCostsKe.TabIndex = 10;
            labelLandCostsKe.Text = "ke";
            // 
            // labelInvestmentCostsKe
            // 
            labelInvestmentCostsKe.AutoSize = true;
            labelInvestmentCostsKe.Location = new Point(142, 24);
            labelInvestmentCostsKe.Name = "labelInvestmentCostsKe";
            labelInvestmentCostsKe.Size = new Size(19, 13);
            labelInvestmentCostsKe.TabIndex = 7;
            labelInvestmentCostsKe.Text = "ke";
            // 
            // textBoxAnnualCosts
            // 
            textBoxAnnualCosts.Location = new Point(80, 72);
            textBoxAnnualCosts.Name = "textBoxAnnualCosts";
            textBoxAnnualCosts.ReadOnly = true;
            textBoxAnnualCosts.Size = new Size(60, 20);
            textBoxAnnualCosts.TabIndex = 12;
            textBoxAnnualCosts.TextAlign = HorizontalAlignment.Right;
            // 
            // textBoxLandCosts
            // 
            textBoxLandCosts.Location = new Point(80, 46);
            textBoxLandCosts.Name = "textBoxLandCosts";
            textBoxLandCosts.ReadOnly = true;
            textBoxLandCosts.Size = new Size(60, 20);
            textBoxLandCosts.TabIndex = 9;
            textBoxLandCosts.TextAlign = HorizontalAlignment.Right;
            // 
            // textBoxInvestment
            // 
            textBoxInvestment.Location = new Point(80, 20);
            textBoxInvestment.Name = "textBoxInvestment";
            textBoxInvestment.ReadOnly = true;
            textBoxInvestment.Size = new Size(60, 20);
            textBoxInvestment.TabIndex = 6;
            textBoxInvestment.TextAlign = HorizontalAlignment.Right;
            // 
            // labelAnnualCosts
            // 
            labelAnnualCosts.AutoSize = true;
            labelAnnualCosts.Location = new Point(6, 76);
            labelAnnualCosts.Name = "labelAnnualCosts";
            labelAnnualCosts.Size = new Size(68, 13);
            labelAnnualCosts.TabIndex = 11;
            labelAnnualCosts.Text = "Annual costs";
            // 
            // labelLandCosts
            // 
            labelLandCosts.AutoSize = true;
            labelLandCosts.Location = new Point(6, 50);
            labelLandCosts.Name = "labelLandCosts";
            labelLandCosts.Size = new Size(59, 13);
            labelLandCosts.TabIndex = 8;
            labelLandCosts.Text = "Land costs";
            // 
            // labelInvestment
            // 
            labelInvestment.AutoSize = true;
            labelInvestment.Location = new Point(6, 24);
            labelInvestment.Name = "labelInvestment";
            labelInvestment.Size = new Size(59, 13);
            labelInvestment.TabIndex = 5;
            labelInvestment.Text = "Investment";
            // 
            // groupBoxGeneral
            // 
            groupBoxGeneral.Controls.Add(labelRatePercent);
            groupBoxGeneral.Controls.Add(labelRate);
            groupBoxGeneral.Controls.Add(radioButtonMeasureCollection);
            groupBoxGeneral.Controls.Add(textBoxRate);
            groupBoxGeneral.Controls.Add(radioButtonMeasure);
            groupBoxGeneral.Dock = DockStyle.Fill;
            groupBoxGeneral.Location = new Point(3, 3);
            groupBoxGeneral.Name = "groupBoxGeneral";
            groupBoxGeneral.Size = new Size(169, 119);
            groupBoxGeneral.TabIndex = 2;
            groupBoxGeneral.TabStop = false;
            groupBoxGeneral.Text = "General";
            // 
            // labelRatePercent
            // 
            labelRatePercent.AutoSize = true;
            labelRatePercent.Location = new Point(117, 76);
            labelRatePercent.Name = "labelRatePercent";
            labelRatePercent.Size = new Size(15, 13);
            labelRatePercent.TabIndex = 4;
            labelRatePercent.Text = "%";
            // 
            // labelRate
            // 
            labelRate.AutoSize = true;
            labelRate.Location = new Point(4, 76);
            labelRate.Name = "labelRate";
            labelRate.Size = new Size(30, 13);
            labelRate.TabIndex = 2;
            labelRate.Text = "Rate";
            // 
            // radioButtonMeasureCollection
            // 
            radioButtonMeasureCollection.AutoSize = true;
            radioButtonMeasureCollection.Location = new Point(6, 22);
            radioButtonMeasureCollection.Name = "radioButtonMeasureCollection";
            radioButtonMeasureCollection.Size = new Size(114, 17);
            radioButtonMeasureCollection.TabIndex = 0;
            radioButtonMeasureCollection.TabStop = true;
            radioButtonMeasureCollection.Text = "Measure collection";
            radioButtonMeasureCollection.UseVisualStyleBackColor = true;
            radioButtonMeasureCollection.CheckedChanged += RadioButtonMeasureCollectionCheckedChanged;
            // 
            // textBoxRate
            // 
            textBoxRate.Location = new Point(40, 73);
            textBoxRate.Name = "textBoxRate";
            textBoxRate.Size = new Size(76, 20);
            textBoxRate.TabIndex = 3;
            textBoxRate.Text = "0";
            textBoxRate.TextAlign = HorizontalAlignment.Right;
            textBoxRate.KeyPress += TextBoxRateKeyPress;
            textBoxRate.Validating += TextBoxRateValidating;
            textBoxRate.Validated += TextBoxRateValidated;
            // 
            // radioButtonMeasure
            // 
            radioButtonMeasure.AutoSize = true;
            radioButtonMeasure.Location = new Point(6, 40);
            radioButtonMeasure.Name = "radioButtonMeasure";
            radioButtonMeasure.Size = new Size(66, 17);
            radioButtonMeasure.TabIndex = 1;
            radioButtonMeasure.TabStop = true;
            radioButtonMeasure.Text = "Measure";
            radioButtonMeasure.UseVisualStyleBackColor = true;
            // 
            // panelMeasureCostDefinitionTableViews
            // 
            tableLayoutPanel.SetColumnSpan(panelMeasureCostDefinitionTableViews, 2);
            panelMeasureCostDefinitionTableViews.Controls.Add(measureCollectionCostDefinitionTableView);
            panelMeasureCostDefinitionTableViews.Controls.Add(measureDefinitionCostDefinitionTableView);
            panelMeasureCostDefinitionTableViews.Dock = DockStyle.Fill;
            panelMeasureCostDefinitionTableViews.Location = new Point(3, 150);
            panelMeasureCostDefinitionTableViews.Name = "panelMeasureCostDefinitionTableViews";
            panelMeasureCostDefinitionTableViews.Size = new Size(665, 255);
            panelMeasureCostDefinitionTableViews.TabIndex = 3;
            // 
            // measureCollectionCostDefinitionTableView
            // 
            measureCollectionCostDefinitionTableView.AllowAddNewRow = false;
            measureCollectionCostDefinitionTableView.AllowColumnSorting = true;
            measureCollectionCostDefinitionTableView.AllowDeleteRow = false;
            measureCollectionCostDefinitionTableView.AutoGenerateColumns = false;
            measureCollectionCostDefinitionTableView.AutoScroll = true;
            measureCollectionCostDefinitionTableView.AutoScrollMinSize = new Size(400, 0);
            measureCollectionCostDefinitionTableView.ColumnAutoWidth = false;
            measureCollectionCostDefinitionTableView.DisplayCellFilter = null;
            measureCollectionCostDefinitionTableView.Dock = DockStyle.Fill;
            measureCollectionCostDefinitionTableView.HeaderHeigth = -1;
            measureCollectionCostDefinitionTableView.InputValidator = null;
            measureCollectionCostDefinitionTableView.InvalidCellBackgroundColor = Color.Tomato;
            measureCollectionCostDefinitionTableView.InvalidCellFilter = null;
            measureCollectionCostDefinitionTableView.Location = new Point(0, 0);
            measureCollectionCostDefinitionTableView.MultipleCellEdit = true;
            measureCollectionCostDefinitionTableView.MultiSelect = true;
            measureCollectionCostDefinitionTableView.Name = "measureCollectionCostDefinitionTableView";
            measureCollectionCostDefinitionTableView.ReadOnly = false;
            measureCollectionCostDefinitionTableView.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            measureCollectionCostDefinitionTableView.ReadOnlyCellFilter = null;
            measureCollectionCostDefinitionTableView.ReadOnlyCellForeColor = Color.Black;
            measureCollectionCostDefinitionTableView.RowHeight = -1;
            measureCollectionCostDefinitionTableView.RowSelect = false;
            measureCollectionCostDefinitionTableView.RowValidator = null;
            measureCollectionCostDefinitionTableView.EditButtons = true;
            measureCollectionCostDefinitionTableView.ShowRowNumbers = false;
            measureCollectionCostDefinitionTableView.Size = new Size(665, 255);
            measureCollectionCostDefinitionTableView.TabIndex = 15;
            measureCollectionCostDefinitionTableView.UseCenteredHeaderText = false;
            // 
            // measureDefinitionCostDefinitionTableView
            // 
            measureDefinitionCostDefinitionTableView.AllowAddNewRow = false;
            measureDefinitionCostDefinitionTableView.AllowColumnSorting = true;
            measureDefinitionCostDefinitionTableView.AllowDeleteRow = false;
            measureDefinitionCostDefinitionTableView.AutoGenerateColumns = false;
            measureDefinitionCostDefinitionTableView.AutoScroll = true;
            measureDefinitionCostDefinitionTableView.AutoScrollMinSize = new Size(400, 0);
            measureDefinitionCostDefinitionTableView.ColumnAutoWidth = false;
            measureDefinitionCostDefinitionTableView.DisplayCellFilter = null;
            measureDefinitionCostDefinitionTableView.Dock = DockStyle.Fill;
            measureDefinitionCostDefinitionTableView.HeaderHeigth = -1;
            measureDefinitionCostDefinitionTableView.InputValidator = null;
            measureDefinitionCostDefinitionTableView.InvalidCellBackgroundColor = Color.Tomato;
            measureDefinitionCostDefinitionTableView.InvalidCellFilter = null;
            measureDefinitionCostDefinitionTableView.Location = new Point(0, 0);
            measureDefinitionCostDefinitionTableView.MultipleCellEdit = true;
            measureDefinitionCostDefinitionTableView.MultiSelect = true;
            measureDefinitionCostDefinitionTableView.Name = "measureDefinitionCostDefinitionTableView";
            measureDefinitionCostDefinitionTableView.ReadOnly = false;
            measureDefinitionCostDefinitionTableView.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            measureDefinitionCostDefinitionTableView.ReadOnlyCellFilter = null;
            measureDefinitionCostDefinitionTableView.ReadOnlyCellForeColor = Color.Black;
            measureDefinitionCostDefinitionTableView.RowHeight = -1;
            measureDefinitionCostDefinitionTableView.RowSelect = false;
            measureDefinitionCostDefinitionTableView.RowValidator = null;
            measureDefinitionCostDefinitionTableView.EditButtons = true;
            measureDefinitionCostDefinitionTableView.ShowRowNumbers = false;
            measureDefinitionCostDefinitionTableView.Size = new Size(665, 255);
            measureDefinitionCostDefinitionTableView.TabIndex = 3;
            measureDefinitionCostDefinitionTableView.UseCenteredHeaderText = false;
            // 
            // checkBoxSelectUnselectAll
            // 
            checkBoxSelectUnselectAll.AutoSize = true;
            tableLayoutPanel.SetColumnSpan(checkBoxSelectUnselectAll, 2);
            checkBoxSelectUnselectAll.Location = new Point(3, 128);
            checkBoxSelectUnselectAll.Name = "checkBoxSelectUnselectAll";
            checkBoxSelectUnselectAll.Size = new Size(114, 16);
            checkBoxSelectUnselectAll.TabIndex = 4;
            checkBoxSelectUnselectAll.Text = "Select/unselect all";
            checkBoxSelectUnselectAll.UseVisualStyleBackColor = true;
            checkBoxSelectUnselectAll.CheckedChanged += CheckBoxSelectUnselectAllCheckedChanged;
            // 
            // rateErrorProvider
            // 
            rateErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            rateErrorProvider.ContainerControl = this;
            // 
            // measureCollectionCostDefinitionBindingSource
            // 
            measureCollectionCostDefinitionBindingSource.AllowNew = false;
            measureCollectionCostDefinitionBindingSource.DataSource = typeof(MeasureCollectionCostDefinitionWrapper);
            // 
            // measureDefinitionCostDefinitionBindingSource
            // 
            measureDefinitionCostDefinitionBindingSource.AllowNew = false;
            measureDefinitionCostDefinitionBindingSource.DataSource = typeof(MeasureDefinitionCostDefinitionWrapper);
            // 
            // MeasureCostReportView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "MeasureCostReportView";
            Size = new Size(671, 408);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            groupBoxSummary.ResumeLayout(false);
            groupBoxSummary.PerformLayout();
            groupBoxGeneral.ResumeLayout(false);
            groupBoxGeneral.PerformLayout();
            panelMeasureCostDefinitionTableViews.ResumeLayout(false);
            ((ISupportInitialize)measureCollectionCostDefinitionTableView).EndInit();
            ((ISupportInitialize)measureDefinitionCostDefinitionTableView).EndInit();
            ((ISupportInitialize)rateErrorProvider).EndInit();
            ((ISupportInitialize)measureCollectionCostDefinitionBindingSource).EndInit();
            ((ISupportInitialize)measureDefinitionCostDefinitionBindingSource).EndInit();
            ResumeLayout(false);
        
        }
        #endregion
    }
}
