/*
 * A wizard page that collects the basic settings for a new case into a shared CaseBuildOptions
 * object: name, case type, years, period set, substances, and the ecology and ecotopes methods.
 * Choosing a case type fills the period combo and enables or disables the controls that apply to
 * it. The year text box and the substance list are checked as they change, with error icons.
 * CanDoNext and CanFinish run the full check and, only on success, copy years, substances and
 * ecology method into the options. Some values reach the options through data bindings, others
 * through explicit writes in handlers and EvaluateData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using DalreNix.Plugins.WFDExplorer.Services.Configuration;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    public class CaseCreationBasicPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Position of the configured default ecology method in the method combo, or -1 when that
        /// method is not in the list.
        /// </summary>
        private int defaultSelectedIndex = 0;
        /// <summary>
        /// True only while the constructor runs, so selection handlers triggered by setting data
        /// sources and bindings do not write into the options or raise UpdateButtons.
        /// </summary>
        private readonly bool initializing;
        /// <summary>
        /// Shared options object that this page edits, both through caseBuildOptionsBindingSource
        /// and through direct assignments.
        /// </summary>
        private readonly CaseBuildOptions caseBuildOptions;
        private IContainer components;
        private Label labelErrorMessage;
        private ComboBox comboBoxType;
        private ComboBox comboBoxCasePeriod;
        private Label casePeriodLabel;
        private Label label3;
        private Label label1;
        private Label label4;
        private BindingSource caseBuildOptionsBindingSource;
        private CheckedListBox checkedListBoxSubstances;
        private Label label5;
        private TextBox textBoxName;
        private Label substancesLabel;
        private TextBox textBoxYears;
        /// <summary>
        /// Years and substances use separate providers so clearing the year error on each keystroke
        /// leaves the substance error in place.
        /// </summary>
        private ErrorProvider errorProviderYear;
        private ErrorProvider errorProviderSubstances;
        private Label ecologyMethodLabel;
        private ComboBox comboBoxEcologyMethod;
        private Label ecotopesMethodLabel;
        private ComboBox comboBoxEcotopesMethod;
        private PictureBox pictureBox;
        private ToolTip toolTip;
        private PictureBox pictureBoxType;

        /// <summary>
        /// Raised after the case type or ecotopes method changes, so listeners can re-query
        /// CanDoNext, CanDoPrevious and CanFinish.
        /// </summary>
        public event EventHandler UpdateButtons;

        /// <summary>
        /// Throws ArgumentException for null options or an empty or null substance list;
        /// periodDefinitions may be null, in which case the period combo stays empty.
        /// </summary>
        public CaseCreationBasicPage(CaseBuildOptions caseBuildOptions, IList<ISubstance> allSubstances, IList<PeriodDefinition> periodDefinitions)
        {
            initializing = true;

            if (caseBuildOptions == null)
            {
                throw new ArgumentException("caseBuildOptions parameter equals null", "caseBuildOptions");
            }

            if ((allSubstances == null) || (!allSubstances.Any()))
            {
                throw new ArgumentException(
                    "Must specify a collection with at least one substance item",
                    "allSubstances");
            }

            // Controls must exist before any DisplayMember, ValueMember or DataSource is set
            // below.
            InitializeComponent();

            this.caseBuildOptions = caseBuildOptions;

            // Enum lists bind with Key as the enum value and Value as its display text.
            comboBoxType.DisplayMember = "Value";
            comboBoxType.ValueMember = "Key";
            comboBoxType.DataSource = EnumHelper.ToList(typeof(CaseType));

            // Period items are KeyValuePair entries with the label in Key and the period
            // collection in Value, so SelectedValue is the IEnumerable of Period that CanDoNext
            // casts.
            comboBoxCasePeriod.DisplayMember = "Key";
            comboBoxCasePeriod.ValueMember = "Value";

            InitializeEcologyMethodCombobox();
            
            comboBoxEcotopesMethod.DisplayMember = "Value";
            comboBoxEcotopesMethod.ValueMember = "Key";
            comboBoxEcotopesMethod.DataSource = EnumHelper.ToList(typeof(EcotopesMethodType));

            PeriodDefinitions = periodDefinitions;

            // Fills the period combo and enables controls for the type the options already hold,
            // before the binding source is attached.
            UpdateControlsForCaseType(caseBuildOptions.CaseType, periodDefinitions);

            checkedListBoxSubstances.Items.AddRange(allSubstances.OfType<object>().ToArray());

            // Attaching the options here makes the bindings show the options' CaseType, Name and
            // EcotopesMethodType.
            caseBuildOptionsBindingSource.DataSource = caseBuildOptions;
            // Starts blank whatever the options hold; the years are only written back by
            // EvaluateData.
            textBoxYears.Text = "";

            toolTip.SetToolTip(pictureBox, Resources.CaseCreationBasicPage_Years_format_information_part_1 + Environment.NewLine + Resources.CaseCreationBasicPage_Years_format_information_part_2);

            initializing = false;
        }

        private IList<PeriodDefinition> PeriodDefinitions { get; set; }

        public bool CanDoNext()
        {
            // The chosen period set is stored before validation, so it is written even when the
            // page is invalid.
            caseBuildOptions.CasePeriods = (IEnumerable<Period>) comboBoxCasePeriod.SelectedValue;
            return EvaluateData(textBoxYears, checkedListBoxSubstances);
        }

        public bool CanDoPrevious()
        {
            return true;
        }

        /// <summary>
        /// Finishing from this page runs the same validation and write-back as moving on.
        /// </summary>
        public bool CanFinish()
        {
            return CanDoNext();
        }

        /// <summary>
        /// Builds the five ecology method items, marks the configured default and preselects it;
        /// the combo and its label show only when configuration allows the method to be overridden.
        /// </summary>
        private void InitializeEcologyMethodCombobox()
        {
            comboBoxEcologyMethod.DisplayMember = "Key";
            comboBoxEcologyMethod.ValueMember = "Value";

            var defaultType = WFDExplorerConfigurationHelper.EcologyMethod;
            var items = new List<KeyValuePair<string, EcologyMethodType?>>()
            {
                GenerateEcologyMethodComboBoxItem(EcologyMethodType.DecisionTrees, defaultType),
                GenerateEcologyMethodComboBoxItem(EcologyMethodType.PUNN1, defaultType),
                GenerateEcologyMethodComboBoxItem(EcologyMethodType.PUNN3, defaultType),
                GenerateEcologyMethodComboBoxItem(EcologyMethodType.NeuralNetwork3, defaultType),
                GenerateEcologyMethodComboBoxItem(EcologyMethodType.NeuralNetwork4, defaultType)
            };

            comboBoxEcologyMethod.DataSource = items;

            // Compares the nullable item value with the configured method; FindIndex returns -1 if
            // none match, and index -1 leaves the combo with no selection.
            defaultSelectedIndex = items.FindIndex(kvp => kvp.Value == WFDExplorerConfigurationHelper.EcologyMethod);

            comboBoxEcologyMethod.SelectedIndex = defaultSelectedIndex;
            comboBoxEcologyMethod.Visible = WFDExplorerConfigurationHelper.AllowEcologyRunnerOverride;
            ecologyMethodLabel.Visible = WFDExplorerConfigurationHelper.AllowEcologyRunnerOverride;
        }

        /// <summary>
        /// Builds the display text and value for one method, e.g. PUNN3 with default PUNN3 gives
        /// the text "PUNN v3 (default)"; any other enum value throws NotImplementedException.
        /// </summary>
        private KeyValuePair<string, EcologyMethodType?> GenerateEcologyMethodComboBoxItem(EcologyMethodType type, EcologyMethodType defaultType)
        {
            var textValue = "";
            switch(type)
            {
                case EcologyMethodType.DecisionTrees: textValue = "Decision trees"; break;
                case EcologyMethodType.PUNN1: textValue = "PUNN v1"; break;
                case EcologyMethodType.PUNN3: textValue = "PUNN v3"; break;
                case EcologyMethodType.NeuralNetwork3: textValue = "Neural network v3"; break;
                case EcologyMethodType.NeuralNetwork4: textValue = "Neural network v4"; break;
                default: throw new NotImplementedException(
                            String.Format("{0} not supported", type));
            }
            if(type == defaultType)
            {
                textValue = textValue + " (default)";
            }
            return new KeyValuePair<string, EcologyMethodType?>(textValue, type);

        }

        /// <summary>
        /// Rebuilds the period choices and switches control availability for the given case type;
        /// every type gets the "Year" and "Summer" period sets.
        /// </summary>
        private void UpdateControlsForCaseType(CaseType caseType, IList<PeriodDefinition> periodDefinitions)
        {
            // Without period definitions nothing changes, not even the enabled state of controls.
            if (periodDefinitions == null)
            {
                return;
            }

            switch (caseType)
            {
                // Substance cases use no ecology or ecotopes method, and besides Year and Summer
                // they offer one entry per single defined period.
                case CaseType.Substances:

                    var dataSourceSub = new Dictionary<string, IEnumerable<Period>>();

                    dataSourceSub.Add("Year", PeriodFactory.YearPeriodList(periodDefinitions));
                    dataSourceSub.Add("Summer", PeriodFactory.SummerPeriodList(periodDefinitions));

                    foreach (var periodDefinition in periodDefinitions)
                    {
                        Period period = PeriodFactory.DefinePeriod(periodDefinition);
                        // Dictionary.Add throws on a duplicate key, so two definitions whose
                        // periods share a name, or a period named "Year" or "Summer", raise
                        // ArgumentException.
                        dataSourceSub.Add(period.Name, new Period[] { period });
                    }

                    // ToList turns the dictionary into KeyValuePair items matching the Key/Value
                    // members set in the constructor.
                    comboBoxCasePeriod.DataSource = dataSourceSub.ToList();

                    ecologyMethodLabel.Enabled = false;
                    comboBoxEcologyMethod.Enabled = false;

                    ecotopesMethodLabel.Enabled = false;
                    comboBoxEcotopesMethod.Enabled = false;

                    comboBoxCasePeriod.Enabled = true;
                    casePeriodLabel.Enabled = true;

                    substancesLabel.Enabled = true;
                    checkedListBoxSubstances.Enabled = true;

                    pictureBoxType.Image= Resources.Substances;

                    break;

                case CaseType.SubstancesAndEcology:
                    var dataSource = new Dictionary<string, IEnumerable<Period>>();

                    dataSource.Add("Year", PeriodFactory.YearPeriodList(periodDefinitions));
                    dataSource.Add("Summer", PeriodFactory.SummerPeriodList(periodDefinitions));
                    
                    comboBoxCasePeriod.DataSource = dataSource.ToList();

                    ecologyMethodLabel.Enabled = true;
                    comboBoxEcologyMethod.Enabled = true;

                    ecotopesMethodLabel.Enabled = true;
                    comboBoxEcotopesMethod.Enabled = true;
                    
                    comboBoxCasePeriod.Enabled = true;
                    casePeriodLabel.Enabled = true;

                    substancesLabel.Enabled = true;
                    checkedListBoxSubstances.Enabled = true;

                    pictureBoxType.Image = Resources.SubsEcology;

                    break;

                // Ecology-only cases disable the period and substance controls but still give the
                // period combo a data source, so CanDoNext has a selected value to cast.
                case CaseType.Ecology:

                    var dataSourceEco = new Dictionary<string, IEnumerable<Period>>();

                    dataSourceEco.Add("Year", PeriodFactory.YearPeriodList(periodDefinitions));
                    dataSourceEco.Add("Summer", PeriodFactory.SummerPeriodList(periodDefinitions));

                    comboBoxCasePeriod.DataSource = dataSourceEco.ToList();

                    ecologyMethodLabel.Enabled = true;
                    comboBoxEcologyMethod.Enabled = true;

                    ecotopesMethodLabel.Enabled = true;
                    comboBoxEcotopesMethod.Enabled = true;

                    comboBoxCasePeriod.Enabled = false;
                    casePeriodLabel.Enabled = false;

                    substancesLabel.Enabled = false;
                    checkedListBoxSubstances.Enabled = false;
                    // Removes a pending "select a substance" icon, since substances are not
                    // required for this type.
                    errorProviderSubstances.Clear();

                    pictureBoxType.Image= Resources.Ecology;

                    break;

                default:
                    throw new ArgumentOutOfRangeException("caseType");
            }
        }

        /// <summary>
        /// Clears the old message first so a now valid entry loses its icon; an invalid entry gets
        /// it set again at once.
        /// </summary>
        private void TextBoxYearTextChanged(object sender, EventArgs e)
        {
            errorProviderYear.Clear();
            EvaluateAndRetrieveYears(textBoxYears);
        }

        private void CheckedListBoxSubstancesSelectedValueChanged(object sender, EventArgs e)
        {
            EvaluateSubstances(checkedListBoxSubstances);
        }

        /// <summary>
        /// Ignores calls while the selection is not yet a CaseType; the controls update during
        /// construction too, but the options and listeners only after it.
        /// </summary>
        private void ComboBoxTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!(comboBoxType.SelectedValue is CaseType))
            {
                return;
            }

            UpdateControlsForCaseType((CaseType)comboBoxType.SelectedValue, PeriodDefinitions);

            if (!initializing)
            {
                caseBuildOptions.CaseType = (CaseType)comboBoxType.SelectedValue;
                UpdateButtons(sender, e);
            }
        }

        /// <summary>
        /// Copies the ecotopes method into the options only after construction, then notifies
        /// listeners.
        /// </summary>
        private void ComboBoxEcotopesMethodSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!(comboBoxEcotopesMethod.SelectedValue is EcotopesMethodType))
            {
                return;
            }
            
            if (!initializing)
            {
                caseBuildOptions.EcotopesMethodType = (EcotopesMethodType)comboBoxEcotopesMethod.SelectedValue;
                UpdateButtons(sender, e);
            }
        }

        /// <summary>
        /// Full page check: years parse to at least one value, every year forms a valid date with
        /// every period definition, and substances are checked when the type needs them.
        /// </summary>
        public bool EvaluateData(TextBox yearsTextBox, CheckedListBox substancesCheckedListBox)
        {
            var years = EvaluateAndRetrieveYears(yearsTextBox);

            var canGoNext = years.Any();

            if (canGoNext)
            {
                canGoNext = EvaluateDates(yearsTextBox, years);
            }

            // EvaluateSubstances is placed before the && so it always runs and shows its icon even
            // when the years already failed.
            canGoNext = EvaluateSubstances(substancesCheckedListBox) && canGoNext;

            if (canGoNext)
            {
                // Options are only written when everything is valid, so a failed check leaves the
                // previous years, substances and method in place.
                caseBuildOptions.Years = years;

                caseBuildOptions.Substances.Clear();

                // Ecology cases keep an empty substance list even if items remain checked.
                if(caseBuildOptions.CaseType != CaseType.Ecology)
                { 
                    caseBuildOptions.Substances.AddRange(substancesCheckedListBox.CheckedItems.Cast<ISubstance>());
                }
                // Substance-only cases store no ecology method; other types take the Value of the
                // selected combo item.
                caseBuildOptions.EcologyMethodType = caseBuildOptions.CaseType == CaseType.Substances
                    ? (EcologyMethodType?)null
                    : ((KeyValuePair<string, EcologyMethodType?>)comboBoxEcologyMethod.SelectedItem).Value;
            }

            return canGoNext;
        }

        /// <summary>
        /// Evaluates and retrieves the years.
        /// </summary>
        /// <param name="yearsTextBox">The years text box.</param>
        /// <returns>Empty collection when years were invalid. Non-empty list for valid case. Never returns null.</returns>
        private List<int> EvaluateAndRetrieveYears(Control yearsTextBox)
        {
            // Parsed values outside 1 to 9999 are dropped, so for example a lone 0 counts as no
            // valid year.
            var years = RangeParser.ParseRange(yearsTextBox.Text, 0, 9999).Where(y => y > 0 && y <= 9999).ToList();

            if (!years.Any())
            {
                // Sets the year error and returns a fresh empty list, so callers never get null.
                errorProviderYear.SetError(yearsTextBox, Resources.CaseCreationBasicPage_EvaluateAndRetrieveYears_No_valid_year_s__specified);

                return new List<int>();
            }

            return years;
        }

        /// <summary>
        /// Checks each year against each period definition's day and month; the first invalid
        /// combination sets an error naming day, month and year and stops the check.
        /// </summary>
        private bool EvaluateDates(Control yearsTextBox, IEnumerable<int> years)
        {
            foreach (var year in years)
            {
                foreach (var definition in PeriodDefinitions)
                {
                    if (!PeriodFactory.IsValidDate(year, definition.Month, definition.Day))
                    {
                        errorProviderYear.SetError(yearsTextBox, string.Format(Resources.CaseCreationBasicPage_EvaluateDates__0___1___2__is_not_a_valid_date, definition.Day, definition.Month, year));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Clears any earlier substance error, then flags the list at its top right when a
        /// non-ecology type has nothing checked.
        /// </summary>
        private bool EvaluateSubstances(CheckedListBox substancesCheckedListBox)
        {
            errorProviderSubstances.Clear();

            if (caseBuildOptions.CaseType != CaseType.Ecology && substancesCheckedListBox.CheckedItems.Count == 0)
            {
                errorProviderSubstances.SetIconAlignment(substancesCheckedListBox, ErrorIconAlignment.TopRight);
                errorProviderSubstances.SetError(substancesCheckedListBox, Resources.CaseCreationPage_EvaluateData_Select_at_least_one_substance);
                return false;
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the binding source, both error providers and the
            // tooltip, so disposing it releases them.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, binds type and ecotopes combos by SelectedValue and the name box
        /// by Text to the options' CaseType, EcotopesMethodType and Name, wires the four change
        /// handlers and applies layout and text from resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseCreationBasicPage));
            this.labelErrorMessage = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.caseBuildOptionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.comboBoxCasePeriod = new System.Windows.Forms.ComboBox();
            this.casePeriodLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkedListBoxSubstances = new System.Windows.Forms.CheckedListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.substancesLabel = new System.Windows.Forms.Label();
            this.textBoxYears = new System.Windows.Forms.TextBox();
            this.errorProviderYear = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderSubstances = new System.Windows.Forms.ErrorProvider(this.components);
            this.comboBoxEcologyMethod = new System.Windows.Forms.ComboBox();
            this.ecologyMethodLabel = new System.Windows.Forms.Label();
            this.ecotopesMethodLabel = new System.Windows.Forms.Label();
            this.comboBoxEcotopesMethod = new System.Windows.Forms.ComboBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxType = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.caseBuildOptionsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSubstances)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).BeginInit();
            this.SuspendLayout();
            // 
            // labelErrorMessage
            // 
            resources.ApplyResources(this.labelErrorMessage, "labelErrorMessage");
            this.labelErrorMessage.Name = "labelErrorMessage";
            // 
            // comboBoxType
            // 
            this.comboBoxType.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.caseBuildOptionsBindingSource, "CaseType", true));
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxType, "comboBoxType");
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.ComboBoxTypeSelectedIndexChanged);
            // 
            // comboBoxCasePeriod
            // 
            this.comboBoxCasePeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCasePeriod.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCasePeriod, "comboBoxCasePeriod");
            this.comboBoxCasePeriod.Name = "comboBoxCasePeriod";
            // 
            // casePeriodLabel
            // 
            resources.ApplyResources(this.casePeriodLabel, "casePeriodLabel");
            this.casePeriodLabel.Name = "casePeriodLabel";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // checkedListBoxSubstances
            // 
            resources.ApplyResources(this.checkedListBoxSubstances, "checkedListBoxSubstances");
            this.checkedListBoxSubstances.CheckOnClick = true;
            this.checkedListBoxSubstances.FormattingEnabled = true;
            this.checkedListBoxSubstances.Name = "checkedListBoxSubstances";
            this.checkedListBoxSubstances.SelectedValueChanged += new System.EventHandler(this.CheckedListBoxSubstancesSelectedValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textBoxName
            // 
            this.textBoxName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.caseBuildOptionsBindingSource, "Name", true));
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // substancesLabel
            // 
            resources.ApplyResources(this.substancesLabel, "substancesLabel");
            this.substancesLabel.Name = "substancesLabel";
            // 
            // textBoxYears
            // 
            resources.ApplyResources(this.textBoxYears, "textBoxYears");
            this.textBoxYears.Name = "textBoxYears";
            this.textBoxYears.TextChanged += new System.EventHandler(this.TextBoxYearTextChanged);
            // 
            // errorProviderYear
            // 
            this.errorProviderYear.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProviderYear.ContainerControl = this;
            // 
            // errorProviderSubstances
            // 
            this.errorProviderSubstances.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProviderSubstances.ContainerControl = this;
            // 
            // comboBoxEcologyMethod
            // 
            this.comboBoxEcologyMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEcologyMethod.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxEcologyMethod, "comboBoxEcologyMethod");
            this.comboBoxEcologyMethod.Name = "comboBoxEcologyMethod";
            // 
            // ecologyMethodLabel
            // 
            resources.ApplyResources(this.ecologyMethodLabel, "ecologyMethodLabel");
            this.ecologyMethodLabel.Name = "ecologyMethodLabel";
            // 
            // ecotopesMethodLabel
            // 
            resources.ApplyResources(this.ecotopesMethodLabel, "ecotopesMethodLabel");
            this.ecotopesMethodLabel.Name = "ecotopesMethodLabel";
            // 
            // comboBoxEcotopesMethod
            // 
            this.comboBoxEcotopesMethod.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.caseBuildOptionsBindingSource, "EcotopesMethodType", true));
            this.comboBoxEcotopesMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEcotopesMethod.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxEcotopesMethod, "comboBoxEcotopesMethod");
            this.comboBoxEcotopesMethod.Name = "comboBoxEcotopesMethod";
            this.comboBoxEcotopesMethod.SelectedIndexChanged += new System.EventHandler(this.ComboBoxEcotopesMethodSelectedIndexChanged);
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::DalreNix.Plugins.WFDExplorer.Properties.Resources.information_white;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // pictureBoxType
            // 
            resources.ApplyResources(this.pictureBoxType, "pictureBoxType");
            this.pictureBoxType.Name = "pictureBoxType";
            this.pictureBoxType.TabStop = false;
            // 
            // CaseCreationBasicPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBoxType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.ecotopesMethodLabel);
            this.Controls.Add(this.comboBoxEcotopesMethod);
            this.Controls.Add(this.ecologyMethodLabel);
            this.Controls.Add(this.comboBoxEcologyMethod);
            this.Controls.Add(this.textBoxYears);
            this.Controls.Add(this.substancesLabel);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.checkedListBoxSubstances);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.casePeriodLabel);
            this.Controls.Add(this.comboBoxCasePeriod);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.labelErrorMessage);
            this.Name = "CaseCreationBasicPage";
            ((System.ComponentModel.ISupportInitialize)(this.caseBuildOptionsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSubstances)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
