/*
 * Shows and edits the substances, decay overrides and temperatures of a WFD project in one user
 * control. Ecological substances from the knowledge base model appear on one tab with identity
 * columns locked, and the project's user-defined substances appear on a second, fully editable
 * tab. The focused row of the active tab becomes selectedSubstance, and the decay overrides table
 * is rebuilt from the keys of the project's decay overrides function that belong to that
 * substance. Temperatures arrive through Data, are bound to their own table and can be filled from
 * a CSV file. The WFDProject setter moves all event subscriptions from the old project to the new
 * one, and those handlers keep the decay override rows, the tag choices and the removal of
 * referenced substances in step with the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Forms.SubstancesAndProcesses
{
    using ObraZo.Utils;

    public partial class SubstancesAndProcessesView : UserControl, IWFDProjectView
    {
        #region Fields

        /// <summary>
        /// Project whose substances, network nodes and decay overrides function are shown; assign
        /// it only through WFDProject so the event handlers move with it.
        /// </summary>
        private IWFDProject wfdProject;
        /// <summary>
        /// Temperature list set through Data; the same list is also the DataSource of
        /// bindingSourceTemperatures, which the import button fills.
        /// </summary>
        private IEventedList<Temperature> data;
        /// <summary>
        /// Snapshot of the network node tags used as candidate Tag values for decay overrides.
        /// NodesChanged replaces it only when the tags really differ, and it is null without a
        /// project, which makes UpdateDecayOverridesTableViewComboBoxEditor return early.
        /// </summary>
        private IEnumerable<string> nodeTags;
        private ISubstance selectedSubstance;
        /// <summary>
        /// Delayed handler attached to UserDefinedSubstances.CollectionChanged; FireLastEventOnly
        /// means that only the last event of a burst is handled, and SynchronizingObject routes it
        /// through this control.
        /// </summary>
        private readonly DelayedEventHandler<NotifyCollectionChangingEventArgs> refreshUserDefinedSubstancesTableView;
        /// <summary>
        /// True only while the removal confirmation dialog of
        /// OnCollectionChangingUserDefinedSubstances is open;
        /// UserDefinedSubstancesTableViewReadOnlyCellFilter then answers without looking up a
        /// substance.
        /// </summary>
        private bool isRemovingSubstance;

        #endregion

        /// <summary>
        /// Wrapping of the ecological substances in the KBM.
        /// </summary>
        private EventedList<EcologicalSubstanceVariable> ecologicalSubstances;

        #region Properties

        /// <summary>
        /// Explicit IView implementation that forwards to the typed Data property; the setter's
        /// direct cast throws InvalidCastException for any value that is not an
        /// IEventedList&lt;Temperature&gt;, while null passes through.
        /// </summary>
        object IView.Data
        {
            get
            {
                return Data;
            }
            set
            {
                Data = (IEventedList<Temperature>)value;
            }
        }

        public IEventedList<Temperature> Data
        {
            get
            {
                return data;
            }
            set
            {
                // Storing and rebinding happen together, so the field and the binding source
                // always hold the same list; columns are refitted to the new values.
                data = value;
                bindingSourceTemperatures.DataSource = data;
                temperaturesTableView.BestFitColumns();
            }
        }

        /// <summary>
        /// Always returns the beaker resource; the setter ignores the value.
        /// </summary>
        public Image Image
        {
            get
            {
                return Properties.Resources.beaker;
            }
            set { }
        }

        public void EnsureVisible(object item) {}

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Setting this property moves every project subscription and rebinds the ecological and
        /// user-defined substance tables and the decay overrides table.
        /// </summary>
        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            set
            {
                // Handlers are detached from the old project before the field is replaced, so the
                // old project's events no longer reach this view.
                if (wfdProject != null)
                {
                    ecologicalSubstances.PropertyChanged -= SubstancePropertyChanged;
                    wfdProject.WFDNetwork.Nodes.CollectionChanged -= NodesChanged;
                    wfdProject.WFDNetwork.Nodes.PropertyChanged -= NodesChanged;
                    wfdProject.DecayOverridesFunction.Arguments[0].Values.CollectionChanged -= DecayOverridesFunctionCollectionChanged;
                    wfdProject.UserDefinedSubstances.CollectionChanged -= refreshUserDefinedSubstancesTableView;
                    wfdProject.UserDefinedSubstances.CollectionChanging -= OnCollectionChangingUserDefinedSubstances;
                    wfdProject.UserDefinedSubstances.PropertyChanged -= SubstancePropertyChanged;
                }

                wfdProject = value;

                if (wfdProject != null)
                {
                    // GetAllSubstances(false) is filtered with OfType, so only
                    // EcologicalSubstanceVariable items are kept; a new EventedList is built for
                    // each project and its PropertyChanged is routed to SubstancePropertyChanged.
                    ecologicalSubstances = new EventedList<EcologicalSubstanceVariable>(wfdProject.KnowledgeBaseModel.GetAllSubstances(false).OfType<EcologicalSubstanceVariable>());
                    ecologicalSubstances.PropertyChanged += SubstancePropertyChanged;
                    bindingSourceEcologicalSubstances.DataSource = ecologicalSubstances;
                    bindingSourceUserDefinedSubstances.DataSource = wfdProject.UserDefinedSubstances;
                    wfdProject.WFDNetwork.Nodes.CollectionChanged += NodesChanged;
                    wfdProject.WFDNetwork.Nodes.PropertyChanged += NodesChanged;
                    wfdProject.DecayOverridesFunction.Arguments[0].Values.CollectionChanged += DecayOverridesFunctionCollectionChanged;
                    wfdProject.UserDefinedSubstances.CollectionChanged += refreshUserDefinedSubstancesTableView;
                    wfdProject.UserDefinedSubstances.CollectionChanging += OnCollectionChangingUserDefinedSubstances;
                    wfdProject.UserDefinedSubstances.PropertyChanged += SubstancePropertyChanged;
                    // ToList freezes the tags, so NodesChanged compares against a fixed snapshot
                    // rather than a lazy query over the live network.
                    nodeTags = wfdProject.WFDNetwork.GetNodeTags().ToList();
                }
                else
                {
                    // A null tag list also makes UpdateDecayOverridesTableViewComboBoxEditor
                    // return at once.
                    nodeTags = null;
                    bindingSourceEcologicalSubstances.DataSource = null;
                    bindingSourceUserDefinedSubstances.DataSource = null;
                }

                // Runs in both branches; without a project the decay overrides table becomes
                // read-only and empty.
                UpdateDecayOverridesTableView();
                ecologicalSubstancesTableView.BestFitColumns();
                userDefinedSubstancesTableView.BestFitColumns();
            }
        }

        #endregion

        #region Constructor, Initialization, Disposal

        public SubstancesAndProcessesView()
        {
            // Must run first, because every call below uses the controls and binding sources
            // created in InitializeComponent.
            InitializeComponent();

            // Ecological substances keep Name, Description and ReferenceConcentration read-only,
            // and their rows cannot be deleted.
            InitializeSubstancesTableView(ecologicalSubstancesTableView,
                                          bindingSourceEcologicalSubstances,
                                          EcologicalSubstancesTableViewReadOnlyCellFilter,
                                          EcologicalSubstancesTableViewDisplayCellFilter,
                                          true,
                                          false);
            // User-defined substances keep those columns editable and allow row deletion.
            InitializeSubstancesTableView(userDefinedSubstancesTableView,
                                          bindingSourceUserDefinedSubstances,
                                          UserDefinedSubstancesTableViewReadOnlyCellFilter,
                                          UserDefinedSubstancesTableViewDisplayCellFilter,
                                          false,
                                          true);
            InitializeDecayOverridesTableView();
            InitializeTemperaturesTableView();
            // Skips work while a cell of the user-defined table is being edited, so a refresh
            // cannot break off that edit. An Add refreshes the rows; a Remove recomputes the
            // selection because the focused substance may be the one removed.
            refreshUserDefinedSubstancesTableView = new DelayedEventHandler<NotifyCollectionChangingEventArgs>((sender, e) =>
            {
                if (userDefinedSubstancesTableView.IsEditing)
                {
                    return;
                }

                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    userDefinedSubstancesTableView.RefreshData();
                }

                if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    UpdateSelectedSubstance();
                }
            })
            {
                // The handler is delivered through this control, and only the last of a burst of
                // events is handled.
                SynchronizingObject = this,
                FireLastEventOnly = true
            };
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The delayed handler is disabled before it is disposed, so a queued event cannot fire
            // into a control that is being torn down.
            if (disposing && components != null)
            {
                refreshUserDefinedSubstancesTableView.Enabled = false;
                refreshUserDefinedSubstancesTableView.Dispose();

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the substance table view by adding the columns, setting the edit constraints and attaching the selection changed event.
        /// </summary>
        private void InitializeSubstancesTableView(TableView tableView, BindingSource bindingSource, Func<TableViewCell, bool> substancesTableViewReadOnlyCellFilter, Func<TableViewCellStyle, bool> substancesTableViewDisplayCellFilter, bool columnsReadOnly, bool allowRowDeletion)
        {
            // Both substance tables share the input validator and FocusedRowChanged handler; only
            // the filters and the two flags differ. The column names are matched literally in the
            // validator and filters, so renaming one here means changing them there too.
            tableView.Data = bindingSource;
            tableView.InputValidator = SubstancesTableViewInputValidator;
            tableView.DisplayCellFilter += substancesTableViewDisplayCellFilter;
            tableView.ReadOnlyCellFilter += substancesTableViewReadOnlyCellFilter;
            tableView.FocusedRowChanged += SubstancesTableViewFocussedRowChanged;
            tableView.AllowDeleteRow = allowRowDeletion;

            tableView.AddColumn("Name", Properties.Resources.SubstancesAndProcessesView_SubstancesTableView_Header_Id);
            tableView.AddColumn("Description", Properties.Resources.SubstancesAndProcessesView_SubstancesTableView_Header_Description);
            tableView.AddColumn("Unit", Properties.Resources.SubstancesAndProcessesView_SubstancesTableView_Header_Unit);
            tableView.AddColumn("WasteLoadUnit", Properties.Resources.SubstancesAndProcessesView_InitializeSubstancesTableView_Waste_load_unit);
            tableView.AddColumn("UseDecay", Properties.Resources.SubstancesAndProcessesView_SubstancesTableView_Header_Use_decay);
            tableView.AddColumn("Decay", Properties.Resources.SubstancesAndProcessesView_TableView_Header_Decay);
            tableView.AddColumn("TemperatureCoefficient", Properties.Resources.SubstancesAndProcessesView_TableView_Header_Temperature_coefficient);
            tableView.AddColumn("ReferenceConcentration", Properties.Resources.SubstancesAndProcessesView_SubstancesTableView_Header_Reference_concentration);

            // Unit and WasteLoadUnit are never editable; new user substances get "mg/l" and "g/s"
            // in BindingSourceUserDefinedSubstancesAddingNew.
            tableView.GetColumnByName("Unit").ReadOnly = true;
            tableView.GetColumnByName("WasteLoadUnit").ReadOnly = true;

            // On the ecological table only UseDecay, Decay and TemperatureCoefficient stay
            // editable, and the read-only cell filter can still lock the last two.
            if (columnsReadOnly)
            {
                tableView.GetColumnByName("Name").ReadOnly = true;
                tableView.GetColumnByName("Description").ReadOnly = true;
                tableView.GetColumnByName("ReferenceConcentration").ReadOnly = true;
            }
        }

        /// <summary>
        /// Input validator for a cell of the substances table view.
        /// </summary>
        private ObraZo.Utils.Tuple<string, bool> SubstancesTableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            // Returns a message and a validity flag; an empty message with true accepts the value,
            // and a null value is always accepted.
            if (value == null)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            // Name checks run in order: non-empty, no whitespace, at most 20 characters, not the
            // water substance's name, not any knowledge base substance name, and unique among the
            // other user-defined substances. Each comparison ignores case with invariant culture,
            // so "ammonium" is rejected when "AMMONIUM" exists.
            if (tableViewCell.Column.Name == "Name")
            {
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_Empty_not_allowed, false);
                }

                // Matches whitespace anywhere, so "Total N" is rejected while "Total_N" passes.
                if (new Regex(@"\s+").IsMatch(value.ToString()))
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_White_spaces_not_allowed, false);
                }

                // A name of 20 characters passes; 21 characters fail.
                if (value.ToString().Length > 20)
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_Length_bigger_than_20_not_allowed, false);
                }

                if (wfdProject.KnowledgeBaseModel.WaterSubstance.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_Name_preserved_for_discharge, false);
                }

                var ecoSubstances = wfdProject.KnowledgeBaseModel.GetAllSubstances(true);
                if (ecoSubstances.Any(s => s.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_Substance_already_in_default_substances, false);
                }

                // Row indexes are mapped to data source indexes because column sorting can reorder
                // rows; the code treats int.MinValue as no matching item and then compares against
                // every user-defined substance.
                int dataSourceIndex = userDefinedSubstancesTableView.GetDataSourceIndexByRowIndex(tableViewCell.RowIndex);
                var selectedUserDefinedSubstance = dataSourceIndex != int.MinValue ? wfdProject.UserDefinedSubstances[dataSourceIndex] : null;
                // The edited substance is left out of the uniqueness check, so retyping its own
                // name in another case, such as "nh4" to "NH4", is accepted.
                var temp = selectedUserDefinedSubstance != null ? wfdProject.UserDefinedSubstances.Where(uds => !uds.Equals(selectedUserDefinedSubstance)) : wfdProject.UserDefinedSubstances;
                if (!temp.Any(s => s.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    return new ObraZo.Utils.Tuple<string, bool>("", true);
                }
                else
                {
                    return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewInputValidator_The_substance_name_must_be_unique, false);
                }
            }

            // Text and boolean columns are accepted without checks.
            if (tableViewCell.Column.Name == "Description" || tableViewCell.Column.Name == "Unit" || tableViewCell.Column.Name == "WasteLoadUnit" || tableViewCell.Column.Name == "UseDecay")
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            // The remaining columns (Decay, TemperatureCoefficient, ReferenceConcentration) must
            // parse as a float in the current culture.
            float parsedValue;
            bool isValid = float.TryParse(value.ToString(), out parsedValue);

            if (!isValid)
            {
                return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Invalid_value, false);
            }

            // TemperatureCoefficient must lie in [0, 2] and the others must not be negative: 1.047
            // passes, 2.5 fails with the range message and a Decay of -0.1 fails with the
            // negative-value message.
            isValid = tableViewCell.Column.Name == "TemperatureCoefficient" ? parsedValue >= 0 && parsedValue <= 2 : parsedValue >= 0;

            if (!isValid)
            {
                return tableViewCell.Column.Name == "TemperatureCoefficient" ? new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Temperature_coefficient_not_in_valid_range, false) : new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Negative_value, false);
            }

            return new ObraZo.Utils.Tuple<string, bool>("", true);
        }

        /// <summary>
        /// Filter function for read-only cells of the ecological substances table view.
        /// </summary>
        /// <param name="arg">The table view cell</param>
        /// <returns>If the cell is read-only</returns>
        private bool EcologicalSubstancesTableViewReadOnlyCellFilter(TableViewCell arg)
        {
            // Cells without a data row, with a negative row index, are never reported as
            // read-only.
            if (arg.RowIndex < 0)
            {
                return false;
            }

            ITableViewColumn column = arg.Column;
            ITableViewColumn decayColumn = ecologicalSubstancesTableView.GetColumnByName("Decay");
            ITableViewColumn temperatureCoefficientColumn = ecologicalSubstancesTableView.GetColumnByName("TemperatureCoefficient");

            // Only Decay and TemperatureCoefficient depend on the substance's UseDecay flag; every
            // other column keeps the read-only setting of its column.
            if (column != decayColumn && column != temperatureCoefficientColumn)
            {
                return false;
            }

            // The row index is mapped to the list index, since sorting changes the row order, and
            // the cell is read-only exactly when that substance has UseDecay false.
            int dataSourceIndex = ecologicalSubstancesTableView.GetDataSourceIndexByRowIndex(arg.RowIndex);
            EcologicalSubstanceVariable substance = ((EventedList<EcologicalSubstanceVariable>)bindingSourceEcologicalSubstances.DataSource)[dataSourceIndex];
            return !substance.UseDecay;
        }

        /// <summary>
        /// Filter function for read-only cells of the user-defined substances table view.
        /// </summary>
        /// <param name="arg">The table view cell</param>
        /// <returns>If the cell is read-only</returns>
        private bool UserDefinedSubstancesTableViewReadOnlyCellFilter(TableViewCell arg)
        {
            if (arg.RowIndex < 0)
            {
                return false;
            }

            // While the removal dialog is open, the filter answers without indexing the
            // user-defined substance list.
            if (isRemovingSubstance)
            {
                return false;
            }

            ITableViewColumn column = arg.Column;
            ITableViewColumn decayColumn = userDefinedSubstancesTableView.GetColumnByName("Decay");
            ITableViewColumn temperatureCoefficientColumn = userDefinedSubstancesTableView.GetColumnByName("TemperatureCoefficient");

            if (column != decayColumn && column != temperatureCoefficientColumn)
            {
                return false;
            }

            int dataSourceIndex = userDefinedSubstancesTableView.GetDataSourceIndexByRowIndex(arg.RowIndex);
            // The data source, set to wfdProject.UserDefinedSubstances by the WFDProject setter,
            // is indexed as an IEventedList<Substance>.
            Substance substance = ((IEventedList<Substance>)bindingSourceUserDefinedSubstances.DataSource)[dataSourceIndex];
            return !substance.UseDecay;
        }

        /// <summary>
        /// Display cell filter for cells of the ecological substances table view.
        /// </summary>
        /// <param name="style">The table view cell</param>
        private bool EcologicalSubstancesTableViewDisplayCellFilter(TableViewCellStyle style)
        {
            return SubstancesTableViewDisplayCellFilter(style, ecologicalSubstancesTableView);
        }

        /// <summary>
        /// Display cell filter for cells of the user-defined substances table view.
        /// </summary>
        /// <param name="style">The table view cell</param>
        private bool UserDefinedSubstancesTableViewDisplayCellFilter(TableViewCellStyle style)
        {
            return SubstancesTableViewDisplayCellFilter(style, userDefinedSubstancesTableView);
        }

        /// <summary>
        /// Paints the fore color the same as the back color on read-only Decay and
        /// TemperatureCoefficient cells, so their values look blank while UseDecay is off; it
        /// always returns true.
        /// </summary>
        private static bool SubstancesTableViewDisplayCellFilter(TableViewCellStyle style, TableView tableView)
        {
            ITableViewColumn decayColumn = tableView.GetColumnByName("Decay");
            ITableViewColumn temperatureCoefficientColumn = tableView.GetColumnByName("TemperatureCoefficient");

            if (style.Column == decayColumn || style.Column == temperatureCoefficientColumn)
            {
                if (tableView.CellIsReadOnly(style.RowIndex, style.Column))
                {
                    style.BackColor = SystemColors.Control;
                    style.ForeColor = SystemColors.Control;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles the focused row changed event of the substances table view.
        /// </summary>
        private void SubstancesTableViewFocussedRowChanged(object sender, EventArgs e)
        {
            // A change of focused row and a switch of tab both go through UpdateSelectedSubstance,
            // so the decay overrides always follow the visible table.
            UpdateSelectedSubstance();
        }

        private void SubstancesTabControlSelected(object sender, TabControlEventArgs e)
        {
            UpdateSelectedSubstance();
        }

        private void UpdateSelectedSubstance()
        {
            TableView substancesTableView;
            BindingSource bindingSource;

            // The active tab decides which table and binding source give the selection.
            if (substancesTabControl.SelectedTab == ecologicalSubstancesTabPage)
            {
                substancesTableView = ecologicalSubstancesTableView;
                bindingSource = bindingSourceEcologicalSubstances;
            }
            else
            {
                substancesTableView = userDefinedSubstancesTableView;
                bindingSource = bindingSourceUserDefinedSubstances;
            }

            selectedSubstance = bindingSource.DataSource != null && substancesTableView.CurrentFocusedRowObject != null
                                    ? (ISubstance)substancesTableView.CurrentFocusedRowObject
                                    : new Substance { UseDecay = false, Name = "<none>" };

            decayOverridesGroupBox.Text = string.Format(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewFocusedRowChanged_Decay_for, selectedSubstance.Name);

            UpdateDecayOverridesTableView();
        }


        /// <summary>
        /// Handles the AddingNew event of the user-defined substances BindingSource.
        /// The bindingsource's <code>AllowNew</code> flag is set to <code>true</code>,
        /// this event can be used to initialize the <code>NewObject</code> manually.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void BindingSourceUserDefinedSubstancesAddingNew(object sender, AddingNewEventArgs e)
        {
            // The unique name is checked against both the user-defined substances and the
            // knowledge base substances; without a project the set is empty and the base name from
            // the resources is used as given.
            IEnumerable<ISubstance> allSubstances = wfdProject == null
                                                        ? Enumerable.Empty<ISubstance>()
                                                        : wfdProject.UserDefinedSubstances.OfType<ISubstance>().Concat(wfdProject.KnowledgeBaseModel.GetAllSubstances(true));

            // New substances start with UseDecay false, so their Decay and TemperatureCoefficient
            // cells start read-only; the coefficient 1.047 lies inside the validator's range of 0
            // to 2.
            e.NewObject = new Substance
            {
                Name = NamingHelper.GetUniqueName(Properties.Resources.SubstancesAndProcessesView_BindingSourceUserDefinedSubstancesAddingNew_Substance, allSubstances, typeof(ISubstance)),
                Description = "",
                Unit = "mg/l",
                WasteLoadUnit = "g/s",
                UseDecay = false,
                Decay = 0.0f,
                TemperatureCoefficient = 1.047f,
                ReferenceConcentration = 1
            };
        }

        /// <summary>
        /// Initializes the decay overrides table view by attaching the event handlers, adding the columns and setting the edit constraints.
        /// </summary>
        private void InitializeDecayOverridesTableView()
        {
            // AddingNew writes a new entry into the decay overrides function, and ListChanged
            // removes function entries whose rows were deleted.
            bindingSourceDecayOverrides.AddingNew += BindingSourceDecayOverridesAddingNew;
            bindingSourceDecayOverrides.ListChanged += BindingSourceDecayOverridesListChanged;

            decayOverridesTableView.Data = bindingSourceDecayOverrides;
            decayOverridesTableView.InputValidator = DecayOverridesTableViewInputValidator;
            decayOverridesTableView.FocusedRowChanged += DecayOverridesTableViewFocussedRowChanged;

            // Column order matters: the validator picks columns by AbsoluteIndex (0 is Tag, 2 is
            // TemperatureCoefficient) and the tag combo box is set on Columns[0].
            decayOverridesTableView.AddColumn("Tag", Properties.Resources.SubstancesAndProcessesView_InitializeDecayOverridesTableView_Header_Tag);
            decayOverridesTableView.AddColumn("Decay", Properties.Resources.SubstancesAndProcessesView_TableView_Header_Decay);
            decayOverridesTableView.AddColumn("TemperatureCoefficient", Properties.Resources.SubstancesAndProcessesView_TableView_Header_Temperature_coefficient);
        }

        /// <summary>
        /// Input validator for the decay overrides table view.
        /// </summary>
        private static ObraZo.Utils.Tuple<string, bool> DecayOverridesTableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            // The Tag column (index 0) is not checked here; its choices come from the combo box
            // editor.
            if (value == null || tableViewCell.Column.AbsoluteIndex == 0)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            float parsedValue;
            bool isValid = float.TryParse(value.ToString(), out parsedValue);

            if (isValid)
            {
                // Index 2 (TemperatureCoefficient) must lie in [0, 2], and index 1 (Decay) must
                // not be negative.
                isValid = tableViewCell.Column.AbsoluteIndex == 2 ? parsedValue >= 0 && parsedValue <= 2 : parsedValue >= 0;
            }
            else
            {
                return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Invalid_value, false);
            }

            if (!isValid)
            {
                return tableViewCell.Column.AbsoluteIndex == 2 ? new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Temperature_coefficient_not_in_valid_range, false) : new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Negative_value, false);
            }

            return new ObraZo.Utils.Tuple<string, bool>("", true);
        }

        /// <summary>
        /// Handles the AddingNew event of the decay overrides BindingSource.
        /// The newly added decay override, Location-Substance pair, is tagged with the first valid location (unique).
        /// To achieve this, one must search trough all decay overrides known which locations have been assigned to the selected substance.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void BindingSourceDecayOverridesAddingNew(object sender, AddingNewEventArgs e)
        {
            Function decayOverridesFunction = wfdProject.DecayOverridesFunction;
            // Tags already used by the shown rows are excluded, ignoring case. With node tags B,
            // a, C and an existing override "A", the candidates are B and C and the new pair takes
            // B, the first in sort order.
            IEnumerable<string> decayOverrideTags = ((IEnumerable<DecayOverrideWrapper>)bindingSourceDecayOverrides.DataSource).Select(w => w.Tag);
            IEnumerable<string> possibleTags = nodeTags.Where(t => !decayOverrideTags.Any(dot => dot.Equals(t, StringComparison.CurrentCultureIgnoreCase)));
            // First throws InvalidOperationException when no tag is free;
            // UpdateDecayOverridesTableViewComboBoxEditor turns AllowNew off once none are left.
            SubstanceTagPair newSubstanceTagPair = new SubstanceTagPair
            {
                Substance = selectedSubstance,
                Tag = possibleTags.OrderBy(t => t).First()
            };

            // The new override starts with the substance's own Decay and TemperatureCoefficient,
            // written into the function before the wrapper is created.
            decayOverridesFunction[newSubstanceTagPair] = new[] {selectedSubstance.Decay, selectedSubstance.TemperatureCoefficient};

            e.NewObject = new DecayOverrideWrapper(newSubstanceTagPair, decayOverridesFunction);
        }

        /// <summary>
        /// Handles the ListChanged event of the decay overrides BindingSource.
        /// When a row is removed, we have to remove the values from the decay overrides function.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void BindingSourceDecayOverridesListChanged(object sender, ListChangedEventArgs e)
        {
            // Only deletions are handled: function keys of the selected substance that no longer
            // have a wrapper row are the deleted ones, and their values are removed from the first
            // component through an argument filter.
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                Function decayOverridesFunction = wfdProject.DecayOverridesFunction;
                IEnumerable<SubstanceTagPair> decayOverridesStp = decayOverridesFunction.Arguments[0].Values.OfType<SubstanceTagPair>().Where(stp => stp.Substance == selectedSubstance);
                IEnumerable<SubstanceTagPair> wrappers = ((IEnumerable<DecayOverrideWrapper>)bindingSourceDecayOverrides.DataSource).Select(dow => dow.SubstanceTagPair);
                // ToList fixes the set before removal starts, so the function's argument values
                // are not changed while the query over them is still being enumerated.
                List<SubstanceTagPair> result = decayOverridesStp.Except(wrappers).ToList();
                
                foreach(SubstanceTagPair stp in result)
                {
                    IVariableValueFilter[] filters = new IVariableValueFilter[]
                    {
                        new VariableValueFilter<SubstanceTagPair>(decayOverridesFunction.Arguments[0], stp),
                    };

                    decayOverridesFunction.Components[0].RemoveValues(filters);
                }
                
            }
        }

        private void DecayOverridesTableViewFocussedRowChanged(object sender, EventArgs e)
        {
            // Recomputes the tag choices, because the focused row's own tag must stay selectable.
            UpdateDecayOverridesTableViewComboBoxEditor();
        }

        [InvokeRequired]
        private void UpdateDecayOverridesTableViewComboBoxEditor()
        {
            // Returns when no wrapper list is bound, when the table is read-only (the substance
            // has UseDecay off) or when there are no node tags.
            if (!(bindingSourceDecayOverrides.DataSource is IEnumerable<DecayOverrideWrapper>) || decayOverridesTableView.ReadOnly || nodeTags == null)
            {
                return;
            }

            DecayOverrideWrapper decayOverridesWrapper = decayOverridesTableView.CurrentFocusedRowObject as DecayOverrideWrapper;
            IEnumerable<string> decayOverrideTags = ((IEnumerable<DecayOverrideWrapper>)bindingSourceDecayOverrides.DataSource).Select(w => w.Tag);
            // The focused row keeps its own tag plus every unused tag. With tags A, B, C,
            // overrides on A and B and row A focused, the items are A and C; with no focused
            // wrapper only C is offered.
            List<string> possibleTags = decayOverridesWrapper != null
                                            ? nodeTags.Where(t => t.Equals(decayOverridesWrapper.Tag, StringComparison.InvariantCultureIgnoreCase) || !decayOverrideTags.Any(dot => dot.Equals(t, StringComparison.CurrentCultureIgnoreCase))).ToList()
                                            : nodeTags.Where(t => !decayOverrideTags.Any(dot => dot.Equals(t, StringComparison.CurrentCultureIgnoreCase))).ToList();

            decayOverridesTableView.Columns[0].Editor = new ComboBoxTypeEditor
            {
                Items = possibleTags.OrderBy(t => t),
                ItemsMandatory = false
            };

            // A focused row's list always contains its own tag, so a count of 1 leaves no free
            // tag; without a focused row a count of 0 does. The example above gives a count of 2,
            // so new rows stay allowed.
            bool allowNew = decayOverridesWrapper != null ? possibleTags.Count != 1 : possibleTags.Count != 0;
            bindingSourceDecayOverrides.AllowNew = allowNew;
            decayOverridesTableView.AllowAddNewRow = allowNew;
        }

        /// <summary>
        /// Updates the decay overrides table view content.
        /// A BindingSource must be used to connect the wrapper list with the WFD decay function.
        /// Values are depending on the selected substance (the function has two arguments: x=Substance, Tag; F(x)=Value) 
        /// and therefore a wrapper is required linking the selected substance with the other tags.
        /// </summary>
        private void UpdateDecayOverridesTableView()
        {
            // A fresh wrapper list is built on every call, and assigning it as DataSource replaces
            // all rows; AddingNew and ListChanged then work on this list.
            List<DecayOverrideWrapper> decayOverrideWrappers = new List<DecayOverrideWrapper>();

            // Rows are listed only with a project and a substance that uses decay; the keys are
            // the function's first-argument values whose Substance is the selected substance by
            // reference.
            if (wfdProject != null && selectedSubstance.UseDecay)
            {
                decayOverridesTableView.ReadOnly = false;
                decayOverridesTableView.AllowAddNewRow = true;
                IEnumerable<SubstanceTagPair> filteredDecayOverrideKeys = wfdProject.DecayOverridesFunction.Arguments[0].Values.OfType<SubstanceTagPair>().Where(stp => stp.Substance == selectedSubstance);
                decayOverrideWrappers.AddRange(filteredDecayOverrideKeys.Select(stp => new DecayOverrideWrapper(stp, wfdProject.DecayOverridesFunction)));
            }
            else
            {
                decayOverridesTableView.ReadOnly = true;
                decayOverridesTableView.AllowAddNewRow = false;
            }

            bindingSourceDecayOverrides.DataSource = decayOverrideWrappers;
            decayOverridesTableView.BestFitColumns();
        }

        /// <summary>
        /// Initializes temperatures table view by adding the columns and setting the edit constraints.
        /// </summary>
        private void InitializeTemperaturesTableView()
        {
            // Only column 0 (Value) is validated; Year and Period are accepted as typed.
            temperaturesTableView.Data = bindingSourceTemperatures;
            temperaturesTableView.InputValidator = TemperaturesTableViewInputValidator;
            temperaturesTableView.AddColumn("Value", Properties.Resources.SubstancesAndProcessesView_TemperaturesTableView_Header_Temperature);
            temperaturesTableView.AddColumn("Year", Properties.Resources.SubstancesAndProcessesView_TemperaturesTableView_Header_Year);
            temperaturesTableView.AddColumn("Period", Properties.Resources.SubstancesAndProcessesView_TemperaturesTableView_Header_Period);
        }

        /// <summary>
        /// Input validator for the temperatures table view.
        /// </summary>
        private static ObraZo.Utils.Tuple<string, bool> TemperaturesTableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            // Every column other than the temperature value, and any null value, is accepted
            // without checks.
            if (value == null || tableViewCell.Column.AbsoluteIndex != 0)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            float parsedValue;
            bool isValid = float.TryParse(value.ToString(), out parsedValue);

            if (isValid)
            {
                // The temperature must lie in [0, 50] inclusive: 50 passes, 50.5 and -1 fail with
                // the range message.
                isValid = parsedValue >= 0 && parsedValue <= 50;
            }
            else
            {
                return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidator_Invalid_value, false);
            }

            if (!isValid)
            {
                return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.SubstancesAndProcessesView_InputValidatorTemperaturesTableView_Temperature_not_in_valid_range, false);
            }

            return new ObraZo.Utils.Tuple<string, bool>("", true);
        }

        #endregion

        #region Event Handling

        private void OnCollectionChangingUserDefinedSubstances(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only removals are intercepted; a project that is not a WFDProject, an item that is
            // not an ISubstance, or a substance that is not referenced is removed without asking.
            if (e.Action == NotifyCollectionChangeAction.Remove)
            {
                WFDProject wfdp = wfdProject as WFDProject;
                ISubstance substance = e.Item as ISubstance;

                if (wfdp != null && substance != null)
                {
                    if (!wfdp.IsSubstanceReferenced(substance))
                    {
                        return;
                    }

                    // The flag is raised for the duration of the dialog. OK lets the project
                    // remove the substance's references before the list removes the item, and
                    // Cancel sets e.Cancel so the item stays.
                    isRemovingSubstance = true;
                    DialogResult confirmation = MessageBox.Show(string.Format(Properties.Resources.SubstancesAndProcessesView_OnRemoveSubstanceConfirmation, substance.Name), Properties.Resources.SubstancesAndProcessesView_OnRemoveSubstanceOK, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                    if (confirmation == DialogResult.OK)
                    {
                        wfdp.RemoveSubstance(substance);
                    }
                    else
                    {
                        e.Cancel = true;
                    }

                    isRemovingSubstance = false;
                }
            }
        }

        /// <summary>
        /// Shared by the ecological list and the user-defined list; the group box title uses
        /// selectedSubstance rather than the sender, and a UseDecay change rebuilds the decay
        /// overrides rows.
        /// </summary>
        private void SubstancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                decayOverridesGroupBox.Text = string.Format(Properties.Resources.SubstancesAndProcessesView_SubstancesTableViewFocusedRowChanged_Decay_for, selectedSubstance.Name);
            }

            if (e.PropertyName == "UseDecay")
            {
                UpdateDecayOverridesTableView();
            }
        }

        /// <summary>
        /// Handles both collection and property changes of the nodes; removals are ignored, and the
        /// tag snapshot and combo choices are refreshed only when the tag sequence differs ignoring
        /// case, so renaming a node from "a" to "A" changes nothing.
        /// </summary>
        private void NodesChanged(object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangingEventArgs && ((NotifyCollectionChangingEventArgs)e).Action == NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            IEnumerable<string> updatedNodeTags = wfdProject.WFDNetwork.GetNodeTags();

            if (!updatedNodeTags.SequenceEqual(nodeTags, StringComparer.InvariantCultureIgnoreCase))
            {
                nodeTags = updatedNodeTags.ToList();
                UpdateDecayOverridesTableViewComboBoxEditor();
            }
        }

        /// <summary>
        /// Only removals from the function's first argument rebuild the rows; additions made
        /// through AddingNew already have a row.
        /// </summary>
        private void DecayOverridesFunctionCollectionChanged(object sender, MultiDimensionalArrayChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            UpdateDecayOverridesTableView();
        }

        private void ImportTemperaturesButtonClicked(object sender, EventArgs e)
        {
            // Import runs only when the bound temperatures are an ICollection<Temperature>, and a
            // cancelled file dialog leaves everything unchanged.
            var temperatures = bindingSourceTemperatures.DataSource as ICollection<Temperature>;

            if (temperatures == null)
            {
                return;
            }

            var openFileDialog = new OpenFileDialog
            {
                Title = Properties.Resources.SubstancesAndProcessesView_ImportTemperaturesButtonClicked_Find_and_select_the_file_to_import,
                Filter = Properties.Resources.SubstancesAndProcessesView_ImportTemperaturesButtonClicked_FileFilter,
                FilterIndex = 1,
                RestoreDirectory = false
            };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // ImportData gets the file name, the CSV file type, a callback that fills the bound
            // collection and a message; the table is refreshed and refitted afterwards to show the
            // new rows.
            TemperatureImporter.ImportData(openFileDialog.FileName, ImporterHelper.FileType.CsvFile, () => TemperatureImporter.ImportTemperatures(openFileDialog.FileName, temperatures), Properties.Resources.SubstancesAndProcessesView_ImportTemperaturesButtonClicked_Imported_temperatures);
            temperaturesTableView.RefreshData();
            temperaturesTableView.BestFitColumns();
        }
        #endregion
    }
}
