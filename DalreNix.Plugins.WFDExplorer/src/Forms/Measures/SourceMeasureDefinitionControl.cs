/*
 * A WinForms control edits a source measure definition: the emission type it applies to, whether
 * rule values mean reduction or removal efficiency, an improvements-only flag, and a table of
 * per-substance percentage rules. The project must be assigned before the definition, because
 * substances and emission types are read from it. Rules appear in the table as wrapper objects
 * held in an evented list, and adds and removes on that list are copied into the definition's
 * Rules collection. Changes to the project's emission types or user-defined substances reach the
 * combo box and the substance editor through delayed handlers that fire only the last event of a
 * burst.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public class SourceMeasureDefinitionControl : UserControl
    {
        /// <summary>
        /// Subscribed to the project's collection and property events in the WFDProject setter;
        /// SynchronizingObject ties their callbacks to this control.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> refreshComboBoxEmissionTypeDelayedEventHandler;
        private readonly DelayedEventHandler<EventArgs> refreshComboBoxSubstanceDelayedEventHandler;

        /// <summary>
        /// True while SetComboBoxEmissionType rebuilds the combo box, so the selection events
        /// raised by swapping its DataSource are not written back into the definition.
        /// </summary>
        private bool settingComboBoxEmissionType;
        private ISourceMeasureDefinition sourceMeasureDefinition;
        private IWFDProject wfdProject;


        public SourceMeasureDefinitionControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates tableView1 and the rules binding
            // source it uses.
            InitializeTableView();

            refreshComboBoxEmissionTypeDelayedEventHandler = new DelayedEventHandler<EventArgs>((i, o) => SetComboBoxEmissionType())
            {
                SynchronizingObject = this,
                FireLastEventOnly = true
            };
            refreshComboBoxSubstanceDelayedEventHandler = new DelayedEventHandler<EventArgs>((i, o) => SetComboBoxSubstance())
            {
                SynchronizingObject = this,
                FireLastEventOnly = true
            };
        }

        public ISourceMeasureDefinition SourceMeasureDefinition
        {
            get
            {
                return sourceMeasureDefinition;
            }
            set
            {
                // Null may be assigned at any time and clears both binding sources; a non-null
                // definition needs the project already set.
                if (value != null && WFDProject == null)
                {
                    throw new InvalidOperationException("WFDProject property cannot be null on setting this property.");
                }
                sourceMeasureDefinition = value;
                if (sourceMeasureDefinition == null)
                {
                    bindingSourceDefinition.DataSource = null;
                    bindingSourceSourceMeasureRules.DataSource = null;
                    return;
                }
                bindingSourceDefinition.DataSource = sourceMeasureDefinition;
                // All wrappers share this sequence; Concat and OfType are deferred, so the
                // user-defined part is enumerated afresh whenever a wrapper looks up a substance.
                var substances = GetSubstances();

                // A new wrapper list is built for each assigned definition, and the handler on it
                // keeps the definition's Rules in step with rows added or deleted in the table.
                var sourceMeasureRuleWrappers = new EventedList<SourceMeasureRuleWrapper>(sourceMeasureDefinition.Rules.Select(r => new SourceMeasureRuleWrapper(r, substances)));
                sourceMeasureRuleWrappers.CollectionChanged += SourceMeasureRuleWrappersCollectionChanged;
                bindingSourceSourceMeasureRules.DataSource = sourceMeasureRuleWrappers;

                // Setting Checked can raise CheckedChanged, whose handler writes the same value
                // back, so the definition field must already be assigned here.
                radioButtonRemovalEfficiency.Checked = sourceMeasureDefinition.IsRemovalEfficiency;
                // The improvements-only checkbox is bound to ApplyImprovementsOnly through
                // bindingSourceDefinition and is shown only in removal-efficiency mode.
                checkBoxImprovementsOnly.Visible = sourceMeasureDefinition.IsRemovalEfficiency;

                SetComboBoxEmissionType();
            }
        }

        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            set
            {
                // Detach from the previous project first so its collection changes stop refreshing
                // this control.
                if (wfdProject != null)
                {
                    wfdProject.SourceEmissionTypes.CollectionChanged -= refreshComboBoxEmissionTypeDelayedEventHandler;
                    wfdProject.SourceEmissionTypes.PropertyChanged -= refreshComboBoxEmissionTypeDelayedEventHandler;
                    wfdProject.UserDefinedSubstances.CollectionChanged -= refreshComboBoxSubstanceDelayedEventHandler;
                    wfdProject.UserDefinedSubstances.PropertyChanged -= refreshComboBoxSubstanceDelayedEventHandler;
                }
                wfdProject = value;
                // Editors are rebuilt at once instead of waiting for a delayed event; both methods
                // cope with a null project by showing empty lists.
                SetComboBoxSubstance();
                SetComboBoxEmissionType();
                if (wfdProject != null)
                {
                    wfdProject.SourceEmissionTypes.CollectionChanged += refreshComboBoxEmissionTypeDelayedEventHandler;
                    wfdProject.SourceEmissionTypes.PropertyChanged += refreshComboBoxEmissionTypeDelayedEventHandler;
                    wfdProject.UserDefinedSubstances.CollectionChanged += refreshComboBoxSubstanceDelayedEventHandler;
                    wfdProject.UserDefinedSubstances.PropertyChanged += refreshComboBoxSubstanceDelayedEventHandler;
                }
            }
        }

        public event EventHandler<EventArgs> EmissionTypeChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Each delayed handler is disabled before being disposed; this cleanup runs only
                // when disposing and components is non-null.
                refreshComboBoxEmissionTypeDelayedEventHandler.Enabled = false;
                refreshComboBoxEmissionTypeDelayedEventHandler.Dispose();
                refreshComboBoxSubstanceDelayedEventHandler.Enabled = false;
                refreshComboBoxSubstanceDelayedEventHandler.Dispose();

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeTableView()
        {
            // Column names match the SourceMeasureRuleWrapper properties Substance and Value that
            // the rows are bound to.
            tableView1.AddColumn("Substance", Resources.SourceMeasureDefinitionControl_InitializeTableView_Substance);
            tableView1.AddColumn("Value", Resources.SourceMeasureDefinitionControl_InitializeTableView_Percentage);
            tableView1.Data = bindingSourceSourceMeasureRules; ;
            tableView1.InvalidCellFilter = InvalidCellFilter;
            tableView1.InputValidator = InputValidator;
            tableView1.GetColumnByName("Value").DisplayFormat = "G";
        }

        /// <summary>
        /// Returns the error text and a validity flag; cells outside the Value column always pass
        /// with an empty message. For example "42.5" passes, while "150" or "abc" fails with the
        /// range message.
        /// </summary>
        private ObraZo.Utils.Tuple<string, bool> InputValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column != tableView1.GetColumnByName("Value"))
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }
            var result = IsValidPercentage(value);
            return new ObraZo.Utils.Tuple<string, bool>(result ? "" : Resources.SourceMeasureDefinitionControl_InputValidator_Value_should_be_a_number_between_0_and_100, result);
        }

        /// <summary>
        /// Cells for which this returns true are painted with InvalidCellBackgroundColor, which the
        /// designer sets to Tomato.
        /// </summary>
        private bool InvalidCellFilter(TableViewCell tableViewCell)
        {
            if (tableViewCell.Column != tableView1.GetColumnByName("Value"))
            {
                return false;
            }

            return !IsValidPercentage(tableView1.GetCellValue(tableViewCell));
        }

        /// <summary>
        /// A null value counts as valid. Otherwise the text form is parsed as a float with the
        /// current culture and must lie in 0 to 100 inclusive: "-1" fails, "100" passes.
        /// </summary>
        private static bool IsValidPercentage(object value)
        {
            if (value == null)
            {
                return true;
            }
            float d;
            var percentage = float.TryParse(value.ToString(), out d);
            return percentage && d >= 0 && d <= 100;
        }

        private void OnEmissionTypeChanged()
        {
            if (EmissionTypeChanged != null)
            {
                EmissionTypeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Replaces the Substance column editor with a new combo box editor each time, listing
        /// every substance wrapped in SubstanceNoUnitWrapper.
        /// </summary>
        private void SetComboBoxSubstance()
        {
            tableView1.GetColumnByName("Substance").Editor = new ComboBoxTypeEditor
            {
                Items = GetSubstances().Select(s => new SubstanceNoUnitWrapper(s))
            };

        }

        /// <summary>
        /// Empty with no project; otherwise the knowledge-base substances (GetAllSubstances called
        /// with false) followed by the user-defined ones that are ISubstance.
        /// </summary>
        private IEnumerable<ISubstance> GetSubstances()
        {
            return wfdProject == null
                ? Enumerable.Empty<ISubstance>()
                : wfdProject.KnowledgeBaseModel.GetAllSubstances(false).Concat(wfdProject.UserDefinedSubstances.OfType<ISubstance>());
        }

        private void SetComboBoxEmissionType()
        {
            settingComboBoxEmissionType = true;
            // Read before DataSource is cleared, because rebinding can move the selection.
            var emissionType = sourceMeasureDefinition != null ? sourceMeasureDefinition.SourceEmissionType : null;
            comboBoxEmissionType.DataSource = null;
            // Items are key/value pairs keyed by UniqueDescription; ToDictionary throws if two
            // emission types share a description.
            comboBoxEmissionType.DataSource = wfdProject != null
                ? wfdProject.SourceEmissionTypes.ToDictionary(set => set.UniqueDescription).ToList()
                : new List<KeyValuePair<string, SourceEmissionType>>();
            comboBoxEmissionType.DisplayMember = "Key";
            comboBoxEmissionType.ValueMember = "Value";

            // SelectedValue matches against the pairs' Value member. With no emission type the
            // selection is cleared and EmissionTypeChanged is raised so listeners see the empty
            // state; when a type exists no event is raised here.
            if (emissionType != null)
            {
                comboBoxEmissionType.SelectedValue = emissionType;
            }
            else
            {
                comboBoxEmissionType.SelectedItem = null;
                OnEmissionTypeChanged();
            }

            settingComboBoxEmissionType = false;
        }

        /// <summary>
        /// A new table row starts with the first available substance, or a new Substance object
        /// when the project supplies none.
        /// </summary>
        private void BindingSourceSourceMeasureRulesAddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new SourceMeasureRuleWrapper(new SourceMeasureRule
            {
                Substance = GetSubstances().FirstOrDefault() ?? new DataObjects.SubstancesAndProcesses.Substance()
            }, GetSubstances());
        }

        /// <summary>
        /// Ignored while no definition is loaded or while SetComboBoxEmissionType is rebinding;
        /// otherwise the user's choice is stored, and anything that is not a SourceEmissionType
        /// becomes null through the as cast.
        /// </summary>
        private void ComboBoxEmissionTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (sourceMeasureDefinition == null || settingComboBoxEmissionType)
            {
                return;
            }
            sourceMeasureDefinition.SourceEmissionType = comboBoxEmissionType.SelectedValue as SourceEmissionType;
            OnEmissionTypeChanged();
        }

        /// <summary>
        /// Returns early when no definition is loaded, since there is nothing to store the choice
        /// in.
        /// </summary>
        private void OnRadioButtonRemovalEfficiencyCheckedChanged(object sender, EventArgs e)
        {
            if (sourceMeasureDefinition == null)
            {
                return;
            }
            sourceMeasureDefinition.IsRemovalEfficiency = radioButtonRemovalEfficiency.Checked;
            checkBoxImprovementsOnly.Visible = sourceMeasureDefinition.IsRemovalEfficiency;
        }

        /// <summary>
        /// The wrapper from the table is unwrapped to its rule before being added to or removed
        /// from the definition. Only Add and Remove are handled; any other action throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void SourceMeasureRuleWrappersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var item = ((SourceMeasureRuleWrapper)e.Item).Rule;
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    sourceMeasureDefinition.Rules.Add(item);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    sourceMeasureDefinition.Rules.Remove(item);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private DataGridViewComboBoxColumn EmissionType;
        private DataGridViewComboBoxColumn Substance;
        private DataGridViewTextBoxColumn Value;
        private BindingSource bindingSourceSourceMeasureRules;
        private TableView tableView1;
        private ComboBox comboBoxEmissionType;
        private Label labelEmissionType;
        private RadioButton radioButtonReduction;
        private RadioButton radioButtonRemovalEfficiency;
        private BindingSource bindingSourceDefinition;
        private BindingSource bindingSourceSourceEmissionType;
        private Panel panel1;
        private CheckBox checkBoxImprovementsOnly;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboBoxEmissionType = new System.Windows.Forms.ComboBox();
            this.labelEmissionType = new System.Windows.Forms.Label();
            this.tableView1 = new ObraZo.Controls.Swf.Table.TableView();
            this.radioButtonReduction = new System.Windows.Forms.RadioButton();
            this.radioButtonRemovalEfficiency = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxImprovementsOnly = new System.Windows.Forms.CheckBox();
            this.bindingSourceDefinition = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceSourceEmissionType = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceSourceMeasureRules = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDefinition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSourceEmissionType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSourceMeasureRules)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxEmissionType
            // 
            this.comboBoxEmissionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEmissionType.FormattingEnabled = true;
            this.comboBoxEmissionType.Location = new System.Drawing.Point(90, 20);
            this.comboBoxEmissionType.Name = "comboBoxEmissionType";
            this.comboBoxEmissionType.Size = new System.Drawing.Size(263, 21);
            this.comboBoxEmissionType.TabIndex = 16;
            this.comboBoxEmissionType.SelectedIndexChanged += new System.EventHandler(this.ComboBoxEmissionTypeSelectedIndexChanged);
            // 
            // labelEmissionType
            // 
            this.labelEmissionType.AutoSize = true;
            this.labelEmissionType.Location = new System.Drawing.Point(13, 23);
            this.labelEmissionType.Name = "labelEmissionType";
            this.labelEmissionType.Size = new System.Drawing.Size(71, 13);
            this.labelEmissionType.TabIndex = 17;
            this.labelEmissionType.Text = "Emission type";
            // 
            // tableView1
            // 
            this.tableView1.AllowAddNewRow = true;
            this.tableView1.AllowColumnSorting = true;
            this.tableView1.AllowDeleteRow = true;
            this.tableView1.AutoGenerateColumns = false;
            this.tableView1.ColumnAutoWidth = true;
            this.tableView1.DisplayCellFilter = null;
            this.tableView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableView1.HeaderHeigth = -1;
            this.tableView1.InputValidator = null;
            this.tableView1.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView1.InvalidCellFilter = null;
            this.tableView1.Location = new System.Drawing.Point(0, 85);
            this.tableView1.MultipleCellEdit = true;
            this.tableView1.MultiSelect = true;
            this.tableView1.Name = "tableView1";
            this.tableView1.ReadOnly = false;
            this.tableView1.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.tableView1.ReadOnlyCellFilter = null;
            this.tableView1.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView1.RowHeight = -1;
            this.tableView1.RowSelect = true;
            this.tableView1.RowValidator = null;
            this.tableView1.EditButtons = true;
            this.tableView1.ShowRowNumbers = false;
            this.tableView1.Size = new System.Drawing.Size(375, 236);
            this.tableView1.TabIndex = 15;
            this.tableView1.UseCenteredHeaderText = false;
            // 
            // radioButtonReduction
            // 
            this.radioButtonReduction.AutoSize = true;
            this.radioButtonReduction.Checked = true;
            this.radioButtonReduction.Location = new System.Drawing.Point(17, 55);
            this.radioButtonReduction.Name = "radioButtonReduction";
            this.radioButtonReduction.Size = new System.Drawing.Size(74, 17);
            this.radioButtonReduction.TabIndex = 18;
            this.radioButtonReduction.TabStop = true;
            this.radioButtonReduction.Text = "Reduction";
            this.radioButtonReduction.UseVisualStyleBackColor = true;
            // 
            // radioButtonRemovalEfficiency
            // 
            this.radioButtonRemovalEfficiency.AutoSize = true;
            this.radioButtonRemovalEfficiency.Location = new System.Drawing.Point(104, 55);
            this.radioButtonRemovalEfficiency.Name = "radioButtonRemovalEfficiency";
            this.radioButtonRemovalEfficiency.Size = new System.Drawing.Size(115, 17);
            this.radioButtonRemovalEfficiency.TabIndex = 19;
            this.radioButtonRemovalEfficiency.Text = "Removal efficiency";
            this.radioButtonRemovalEfficiency.UseVisualStyleBackColor = true;
            this.radioButtonRemovalEfficiency.CheckedChanged += new System.EventHandler(this.OnRadioButtonRemovalEfficiencyCheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxImprovementsOnly);
            this.panel1.Controls.Add(this.labelEmissionType);
            this.panel1.Controls.Add(this.radioButtonReduction);
            this.panel1.Controls.Add(this.comboBoxEmissionType);
            this.panel1.Controls.Add(this.radioButtonRemovalEfficiency);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.MinimumSize = new System.Drawing.Size(397, 85);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(397, 85);
            this.panel1.TabIndex = 20;
            // 
            // checkBoxImprovementsOnly
            // 
            this.checkBoxImprovementsOnly.AutoSize = true;
            this.checkBoxImprovementsOnly.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSourceDefinition, "ApplyImprovementsOnly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxImprovementsOnly.Location = new System.Drawing.Point(241, 55);
            this.checkBoxImprovementsOnly.Name = "checkBoxImprovementsOnly";
            this.checkBoxImprovementsOnly.Size = new System.Drawing.Size(114, 17);
            this.checkBoxImprovementsOnly.TabIndex = 20;
            this.checkBoxImprovementsOnly.Text = "Improvements only";
            this.checkBoxImprovementsOnly.UseVisualStyleBackColor = true;
            // 
            // bindingSourceDefinition
            // 
            this.bindingSourceDefinition.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures.ISourceMeasureDefinition);
            // 
            // bindingSourceSourceEmissionType
            // 
            this.bindingSourceSourceEmissionType.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Emissions.SourceEmissionType);
            // 
            // bindingSourceSourceMeasureRules
            // 
            this.bindingSourceSourceMeasureRules.DataSource = typeof(DalreNix.Plugins.WFDExplorer.Forms.Measures.SourceMeasureDefinitionControl.SourceMeasureRuleWrapper);
            this.bindingSourceSourceMeasureRules.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.BindingSourceSourceMeasureRulesAddingNew);
            // 
            // SourceMeasureDefinitionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(375, 176);
            this.Controls.Add(this.tableView1);
            this.Controls.Add(this.panel1);
            this.Name = "SourceMeasureDefinitionControl";
            this.Size = new System.Drawing.Size(375, 321);
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDefinition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSourceEmissionType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSourceMeasureRules)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Presents one SourceMeasureRule as a table row with Substance and Value columns; the
        /// parameterless constructor gives a rule with no substance list to choose from.
        /// </summary>
        private class SourceMeasureRuleWrapper
        {
            private readonly SourceMeasureRule rule;
            private readonly IEnumerable<ISubstance> substances;

            public SourceMeasureRuleWrapper()
                : this(new SourceMeasureRule(), Enumerable.Empty<ISubstance>())
            {
            }

            public SourceMeasureRuleWrapper(SourceMeasureRule sourceMeasureRule, IEnumerable<ISubstance> substances)
            {
                rule = sourceMeasureRule;
                this.substances = substances;
            }

            public SourceMeasureRule Rule
            {
                get
                {
                    return rule;
                }
            }

            /// <summary>
            /// Passes straight through to the rule, so table edits change the rule in the
            /// definition directly.
            /// </summary>
            public float Value
            {
                get
                {
                    return rule.Value;
                }
                set
                {
                    rule.Value = value;
                }
            }

            public SubstanceNoUnitWrapper Substance
            {
                get
                {
                    // Matches by Name, so the rule's substance need not be the same instance as
                    // the listed one; when nothing matches, the wrapper wraps null.
                    ISubstance substance = substances.FirstOrDefault(s => s.Name == rule.Substance.Name);

                    return new SubstanceNoUnitWrapper(substance);
                }

                set
                {
                    // Only the unwrapped substance is stored in the rule; the wrapper object
                    // itself is not kept.
                    rule.Substance = value.Substance;
                }
            }
        }
    }
}
