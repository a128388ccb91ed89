/*
 * Edits one source node at a time. Setting Data swaps the node's PropertyChanged subscription and
 * calls InitializeEditorForNode, which clears and re-adds the form bindings and refills the
 * tables. Later node changes come back through NodePropertyChanged to the same rebuild. Setting
 * WFDProject wires the project's emission-type and substance lists to delayed handlers, which
 * refresh the combo editors and the emission tables. Table edits flow back to the model: the
 * evented list copies forward each add or remove to the node, or to the focused source's
 * emissions. While Suspended, the view stops listening to the node and holds no bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Networks;
using INode = GeoAPI.Extensions.Networks.INode;
using WaterQuality = WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class WFDNodeEditorView : UserControl, IWFDProjectView, ISuspendableView
    {
        private IGui gui;
        private bool suspended;
        private ISourceNode sourceNode;
        /// <summary>
        /// Keeps the node's last non-empty Tag, captured when the tag box is validated empty. It is
        /// restored on Escape, or when Data moves to another node while this one's Tag is still
        /// empty.
        /// </summary>
        private string bufferedSourceNodeTag;
        private IWFDProject wfdProject;
        private IEventedList<SourceEmissionType> sourceEmissionTypes;
        private IEventedList<Substance> userDefinedSubstances;
        /// <summary>
        /// True only while SetBindings runs. NodePropertyChanged returns early while it is set, so
        /// changes raised by the binding step do not start a nested rebuild of the editor.
        /// </summary>
        private bool settingBindings;
        /// <summary>
        /// Both handlers are built in the constructor with this control as SynchronizingObject.
        /// They are only attached to project lists by SetSourceEmissionTypes and SetSubstances.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> updateComboBoxEmissionTypeDelayedEventHandler;
        private readonly DelayedEventHandler<EventArgs> updateSubstancesDelayedEventHandler;

        /// <summary>
        /// Row object for both emission tables. Each property reads and writes the wrapped Emission
        /// directly, so a cell edit changes the same instance that AddOrRemoveEmission adds to or
        /// removes from a source.
        /// </summary>
        private class EmissionWrapper
        {
            private readonly Emission emission;
            private readonly IEnumerable<WaterQuality.ISubstance> substances;

            /// <summary>
            /// Wraps a fresh emission with no substances, so SubstanceWrapper here always wraps
            /// null.
            /// </summary>
            public EmissionWrapper() : this(new Emission(), Enumerable.Empty<WaterQuality.ISubstance>())
            {
            }

            public EmissionWrapper(Emission emission, IEnumerable<WaterQuality.ISubstance> substances)
            {
                this.emission = emission;
                this.substances = substances;
            }

            public Emission Emission
            {
                get { return emission; }
            }

            public SubstanceWasteLoadWrapper SubstanceWrapper
            {
                // Finds the substance by name in the list captured at construction, with null when
                // none matches. A substance added to the project later is only found after the
                // table is refilled, which the substance handler does.
                get { return new SubstanceWasteLoadWrapper(substances.FirstOrDefault(s => s.Name == emission.Substance)); }
                // Only the name is stored. A null value, or a wrapper whose Substance is null,
                // throws NullReferenceException here.
                set { emission.Substance = value.Substance.Name; }
            }

            public float Value
            {
                get { return emission.Value; }
                set { emission.Value = value; }
            }

            public float RemovalEfficiency
            {
                get { return emission.RemovalEfficiency; }
                set { emission.RemovalEfficiency = value; }
            }

            public int Year
            {
                get { return emission.Year; }
                set { emission.Year = value; }
            }

            public int Period
            {
                get { return emission.Period; }
                set { emission.Period = value; }
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because the table setups reference the designer
        /// controls and add columns in the order that later index-based editor assignments expect.
        /// </summary>
        public WFDNodeEditorView()
        {
            InitializeComponent();
            InitializeDimensionalDataDefinitionsTableView();
            InitializePointSourcesTableView();
            InitializeDiffuseSourcesTableView();
            InitializeIncomingFlowsTableView();
            InitializeOutgoingFlowsTableView();
            InitializeEmissonTableView(tableViewPointSourceEmissions, pointSourceEmissionBindingSource);
            InitializeEmissonTableView(tableViewDiffuseSourceEmissions, diffuseSourceEmissionBindingSource);
            InitializeCalculationMethodComboBox();

            // Makes rows added through the emission tables into EmissionWrapper objects that
            // already carry a default substance.
            pointSourceEmissionBindingSource.AddingNew += PointSourceEmissionBindingSourceOnAddingNew;
            diffuseSourceEmissionBindingSource.AddingNew += DiffuseSourceEmissionBindingSourceOnAddingNew;

            updateComboBoxEmissionTypeDelayedEventHandler = new DelayedEventHandler<EventArgs>((sender, args) => UpdateComboBoxEmissionType()) { SynchronizingObject = this };
            // A substance list change affects both the combo choices and the SubstanceWrapper
            // lookups, so both emission tables are rebuilt as well.
            updateSubstancesDelayedEventHandler = new DelayedEventHandler<EventArgs>((sender, args) =>
            {
                UpdateComboboxesSubstance();
                UpdateTableViewPointSourceEmissions();
                UpdateTableViewDiffuseSourceEmissions();
            }) { SynchronizingObject = this };
        }

        /// <summary>
        /// Exposes the edited node. Assigning it moves the PropertyChanged subscription and fully
        /// rebuilds the editor.
        /// </summary>
        public object Data
        {
            get { return sourceNode; }
            set
            {
                if (sourceNode != null)
                {
                    sourceNode.PropertyChanged -= NodePropertyChanged;

                    // Leaving a node whose tag box was emptied puts back the buffered tag and
                    // clears the error icon, so the node does not keep an empty Tag.
                    if (string.IsNullOrEmpty(sourceNode.Tag))
                    {
                        sourceNode.Tag = bufferedSourceNodeTag;
                        errorProvider.Clear();
                    }
                }

                // A non-null value that is not an ISourceNode throws InvalidCastException. Null is
                // allowed and leaves the editor disabled.
                sourceNode = (ISourceNode) value;

                if (sourceNode != null)
                {
                    sourceNode.PropertyChanged += NodePropertyChanged;
                }

                InitializeEditorForNode();
            }
        }

        /// <summary>
        /// Returns a fixed resource. The setter ignores assigned values.
        /// </summary>
        public Image Image
        {
            get { return Resources.WFDNetwork; }
            set { }
        }

        public void EnsureVisible(object item) {}

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Replacing the project rewires both project lists first, then points the ecology table at
        /// the knowledge base and refills the water-type choices for a surface water unit.
        /// </summary>
        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set
            {
                wfdProject = value;
                SetSourceEmissionTypes();
                SetSubstances();

                if (wfdProject != null)
                {
                    ecologyTableControl1.KnowledgeBaseModel = wfdProject.KnowledgeBaseModel;

                    var surfaceWaterUnit = sourceNode as SurfaceWaterUnit;
                    if (surfaceWaterUnit != null)
                    {
                        // The offered water types depend on the calculation method.
                        // RegionalKnowledgeRules uses the knowledge base's types; any other method
                        // uses the project's ecotope water types filtered to IWaterType.
                        IEnumerable<WaterQuality.IWaterType> waterTypes = surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules
                            ? wfdProject.KnowledgeBaseModel.SupportedWaterTypes 
                            : wfdProject.SupportedEcotopeWaterTypes.OfType<WaterQuality.IWaterType>();

                        SetSupportedWatertypes(surfaceWaterUnit, waterTypes);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the shell's selection, unsubscribing from the previous gui so only one gui
        /// drives Data.
        /// </summary>
        public IGui Gui
        {
            get { return gui; }
            set
            {
                if (gui != null)
                {
                    gui.SelectionChanged -= GuiSelectionChanged;
                }
                gui = value;
                if (gui != null)
                {
                    gui.SelectionChanged += GuiSelectionChanged;
                }
            }
        }

        /// <summary>
        /// Suspending disables the control, stops node updates and drops the bindings. Resuming
        /// restores them and the surface-water-unit controls, but does not refill the tables.
        /// </summary>
        public bool Suspended
        {
            get { return suspended; }
            set
            {
                suspended = value;

                // The flag is kept even without a node, so a later InitializeEditorForNode leaves
                // the control disabled while suspended.
                if (sourceNode == null)
                {
                    return;
                }

                if (suspended)
                {
                    Enabled = false;
                    sourceNode.PropertyChanged -= NodePropertyChanged;
                    ClearBindings();
                }
                else
                {
                    Enabled = true;
                    sourceNode.PropertyChanged += NodePropertyChanged;
                    SetBindings();
                    UpdateVisibilitySwuControls();
                }
            }
        }

        /// <summary>
        /// Detaches from the gui, both project lists and the node. Then it disables and disposes
        /// the delayed handlers before the base disposal, so none of them runs against a disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Gui != null)
            {
                Gui = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // These unsubscriptions run whether or not disposing is true.
            if(sourceEmissionTypes != null)
            {
                sourceEmissionTypes.CollectionChanged -= updateComboBoxEmissionTypeDelayedEventHandler;
                ((INotifyPropertyChanged) sourceEmissionTypes).PropertyChanged -= updateComboBoxEmissionTypeDelayedEventHandler;
            }
            sourceEmissionTypes = null;

            if (userDefinedSubstances != null)
            {
                userDefinedSubstances.CollectionChanged -= updateSubstancesDelayedEventHandler;
                userDefinedSubstances.PropertyChanged -= updateSubstancesDelayedEventHandler;
            }
            userDefinedSubstances = null;

            if (sourceNode != null)
            {
                sourceNode.PropertyChanged -= NodePropertyChanged;
            }

            updateComboBoxEmissionTypeDelayedEventHandler.Enabled = false;
            updateComboBoxEmissionTypeDelayedEventHandler.Dispose();
            updateSubstancesDelayedEventHandler.Enabled = false;
            updateSubstancesDelayedEventHandler.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shared by both emission tables. Column 0 is the substance column, whose editor
        /// UpdateComboboxesSubstance assigns by index. Column 2 is removal efficiency, shown in the
        /// general "G" number format.
        /// </summary>
        private static void InitializeEmissonTableView(TableView tableView, BindingSource bindingSource)
        {
            tableView.Data = bindingSource;
            tableView.AddColumn("SubstanceWrapper", Resources.WFDNodeEditorView_PrepareEmissonTableView_Substance);
            tableView.AddColumn("Value", Resources.WFDNodeEditorView_PrepareEmissonTableView_Value);
            tableView.AddColumn("RemovalEfficiency", Resources.WFDNodeEditorView_PrepareEmissonTableView_Removal_efficiency);
            tableView.AddColumn("Year", Resources.WFDNodeEditorView_TableView_Year);
            tableView.AddColumn("Period", Resources.WFDNodeEditorView_TableView_Period);
            tableView.Columns[2].DisplayFormat = "G";
            tableView.BestFitColumns(false);
        }

        private void InitializeDimensionalDataDefinitionsTableView()
        {
            tableViewDimensionalDataDefinitions.Data = bindingSourceDimensionalDataDefinitions;
            tableViewDimensionalDataDefinitions.AddColumn("Volume", Resources.WFDNodeEditorView_InitializeDimensionalDataDefinitionsTableView_Volume);
            tableViewDimensionalDataDefinitions.AddColumn("HorizontalSurface", Resources.WFDNodeEditorView_InitializeDimensionalDataDefinitionsTableView_Horizontal_Surface);
            tableViewDimensionalDataDefinitions.AddColumn("Year", Resources.WFDNodeEditorView_TableView_Year);
            tableViewDimensionalDataDefinitions.AddColumn("Period", Resources.WFDNodeEditorView_TableView_Period);
            tableViewDimensionalDataDefinitions.BestFitColumns(false);
        }

        /// <summary>
        /// Column 2 holds the emission type; UpdateComboBoxEmissionType assigns its editor by that
        /// index.
        /// </summary>
        private void InitializePointSourcesTableView()
        {
            tableViewPointSources.Data = pointSourcesBindingSource;
            tableViewPointSources.AddColumn("Name", Resources.WFDNodeEditorView_InitializePointSourcesTableView_Source_Id);
            tableViewPointSources.AddColumn("LongName", Resources.WFDNodeEditorView_InitializePointSourcesTableView_Name);
            tableViewPointSources.AddColumn("SourceEmissionType", Resources.WFDNodeEditorView_InitializeSourcesTableView_Emission_Type);
            tableViewPointSources.BestFitColumns(false);
            // Moving the focused row refills the emission table for the newly focused source.
            tableViewPointSources.FocusedRowChanged += TableViewPointSourcesFocusedRowChangedChanged;
        }

        /// <summary>
        /// The emission type is the only column, index 0, which UpdateComboBoxEmissionType uses for
        /// its editor.
        /// </summary>
        private void InitializeDiffuseSourcesTableView()
        {
            tableViewDiffuseSources.Data = diffuseSourcesBindingSource;
            tableViewDiffuseSources.AddColumn("SourceEmissionType", Resources.WFDNodeEditorView_InitializeSourcesTableView_Emission_Type);
            tableViewDiffuseSources.BestFitColumns(false);
            tableViewDiffuseSources.FocusedRowChanged += TableViewDiffuseSourcesFocusedRowChanged;
        }

        /// <summary>
        /// The flows are display rows built by GetFlows. The designer turns off adding and deleting
        /// rows in both flow tables.
        /// </summary>
        private void InitializeIncomingFlowsTableView()
        {
            tableViewIncomingFlows.Data = incomingFlowsBindingSource;
            tableViewIncomingFlows.AddColumn("Percentage", Resources.WFDNodeEditorView_InitializeFlowsTableView_Percentage);
            tableViewIncomingFlows.AddColumn("Value", Resources.WFDNodeEditorView_InitializeFlowsTableView_Value);
            tableViewIncomingFlows.AddColumn("Year", Resources.WFDNodeEditorView_InitializeFlowsTableView_Year);
            tableViewIncomingFlows.AddColumn("Period", Resources.WFDNodeEditorView_InitializeFlowsTableView_Period);
            tableViewIncomingFlows.AddColumn("FromNode", Resources.WFDNodeEditorView_InitializeIncomingFlowsTableView_From_Node);
            tableViewIncomingFlows.BestFitColumns(false);
        }

        private void InitializeOutgoingFlowsTableView()
        {
            tableViewOutgoingFlows.Data = outgoingFlowsBindingSource;
            tableViewOutgoingFlows.AddColumn("Percentage", Resources.WFDNodeEditorView_InitializeFlowsTableView_Percentage);
            tableViewOutgoingFlows.AddColumn("Value", Resources.WFDNodeEditorView_InitializeFlowsTableView_Value);
            tableViewOutgoingFlows.AddColumn("Year", Resources.WFDNodeEditorView_InitializeFlowsTableView_Year);
            tableViewOutgoingFlows.AddColumn("Period", Resources.WFDNodeEditorView_InitializeFlowsTableView_Period);
            tableViewOutgoingFlows.AddColumn("ToNode", Resources.WFDNodeEditorView_InitializeOutgoingFlowsTableView_To_Node);
            tableViewOutgoingFlows.BestFitColumns(false);
        }

        /// <summary>
        /// Brings the whole editor in line with the current node: enabled state, bindings,
        /// visibility of the dimension and surface-water controls, and table contents.
        /// </summary>
        private void InitializeEditorForNode()
        {
            // A non-null node only re-enables the control when not suspended, so a suspended view
            // stays disabled.
            if (sourceNode == null)
            {
                Enabled = false;
            }
            else if (!suspended)
            {
                Enabled = true;
            }

            // While an emission cell is being edited the rebuild is skipped, because it would
            // replace the table's data under the open editor. The Enabled change above has already
            // been applied.
            if (tableViewPointSourceEmissions.IsEditing || tableViewDiffuseSourceEmissions.IsEditing)
            {
                return;
            }

            // Clearing comes first because WinForms throws an ArgumentException when a control
            // gets a second binding for the same property.
            ClearBindings();
            SetBindings();

            UpdateVisibilityDimensionControls();
            UpdateVisibilitySwuControls();

            UpdateTableViewDimensionalDataDefinitions();
            UpdateTableViewPointSourceEmissions();
            UpdateTableViewDiffuseSourceEmissions();
        }

        /// <summary>
        /// Each entry pairs an enum's description text (Key, shown) with its value (Value). This
        /// lets the SelectedValue binding in SetBindings read and write EcologyCalculationMethod
        /// directly. Only RegionalKnowledgeRules and Ecotopes are offered.
        /// </summary>
        private void InitializeCalculationMethodComboBox()
        {
            comboBoxCalculationMethod.DisplayMember = "Key";
            comboBoxCalculationMethod.ValueMember = "Value";

            var converter = new EnumDescriptionAttributeTypeConverter(typeof (EcologyCalculationMethod));

            var dataSource = new List<KeyValuePair<string, EcologyCalculationMethod>>
            {
                new KeyValuePair<string, EcologyCalculationMethod>(
                    (string) converter.ConvertTo(null, null, EcologyCalculationMethod.RegionalKnowledgeRules, typeof (string)),
                    EcologyCalculationMethod.RegionalKnowledgeRules),
                new KeyValuePair<string, EcologyCalculationMethod>(
                    (string) converter.ConvertTo(null, null, EcologyCalculationMethod.Ecotopes, typeof (string)),
                    EcologyCalculationMethod.Ecotopes)
            };

            comboBoxCalculationMethod.DataSource = dataSource;
        }

        private void ClearBindings()
        {
            // Mono leaves a removed binding on its control's Validating event, from where it would go
            // on writing to the node (each write rebuilding the editor); a binding that never updates
            // its source writes nothing.
            foreach (var binding in new Control[] { textBoxTag, textBoxName, textBoxId, textBoxHorizonSurf, textBoxVol, comboBoxCalculationMethod, labelWaterBodyNameResult }
                .SelectMany(c => c.DataBindings.Cast<System.Windows.Forms.Binding>()))
            {
                binding.DataSourceUpdateMode = DataSourceUpdateMode.Never;
            }

            // The bindings are removed only after they were switched to Never in the loop above.
            textBoxTag.DataBindings.Clear();
            textBoxName.DataBindings.Clear();
            textBoxId.DataBindings.Clear();
            textBoxHorizonSurf.DataBindings.Clear();
            textBoxVol.DataBindings.Clear();
            comboBoxCalculationMethod.DataBindings.Clear();
            labelWaterBodyNameResult.DataBindings.Clear();

            // The water-type items are cleared here because SetSupportedWatertypes only appends.
            comboBoxWFDType.Items.Clear();
            // The ecology controls are reset so a node that is not a surface water unit shows
            // nothing left over from the previous node.
            ecologyTableControl1.WaterType = null;
            ecologyTableControl1.DataSource = null;
            ecotopeDataControl1.EcotopeData = null;
            ecotopeDataControl1.ShowPhytoPlanktonData = false;
        }

        /// <summary>
        /// Binds the node's fields to the header controls and sets up the ecology tab, the source
        /// lists and the flow lists. It does nothing without a node.
        /// </summary>
        private void SetBindings()
        {
            if (sourceNode == null)
            {
                return;
            }

            settingBindings = true;
            
            // Formatting is enabled (true), so numeric properties such as HorizontalSurface and
            // Volume are converted to and from the text.
            textBoxTag.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "Tag", true));
            textBoxName.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "LongName", true));
            textBoxId.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "Name", true));
            textBoxHorizonSurf.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "HorizontalSurface", true));
            textBoxVol.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "Volume", true));

            var surfaceWaterUnit = sourceNode as SurfaceWaterUnit;

            if (surfaceWaterUnit != null)
            {
                comboBoxCalculationMethod.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", sourceNode, "EcologyCalculationMethod", true));
                labelWaterBodyNameResult.DataBindings.Add(new System.Windows.Forms.Binding("Text", sourceNode, "WaterBodyName", true));
                
                var surfaceWaterUnitNode = (SurfaceWaterUnit)sourceNode;

                // The water type can only be picked under RegionalKnowledgeRules. Under Ecotopes
                // the combo shows the type but is disabled.
                comboBoxWFDType.Enabled = surfaceWaterUnitNode.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules;

                switch (surfaceWaterUnitNode.EcologyCalculationMethod)
                {
                    case EcologyCalculationMethod.RegionalKnowledgeRules:
                        // Without a project the null-conditional passes null, and
                        // SetSupportedWatertypes then leaves the combo empty and without its
                        // change handler.
                        SetSupportedWatertypes(surfaceWaterUnitNode, wfdProject?.KnowledgeBaseModel.SupportedWaterTypes);
                        ecologyTableControl1.WaterType = surfaceWaterUnitNode.WFDType;
                        ecologyTableControl1.DataSource = ((DecisionTreeData)surfaceWaterUnitNode.EcologicalData).EcologicalFunction;
                        break;

                    case EcologyCalculationMethod.Ecotopes:
                        SetSupportedWatertypes(surfaceWaterUnitNode, wfdProject?.SupportedEcotopeWaterTypes.OfType<WaterQuality.IWaterType>());
                        ecotopeDataControl1.EcotopeData = (EcotopeData)surfaceWaterUnitNode.EcologicalData;
                        // Phytoplankton data is shown only for the two chlorophyll ecotope water
                        // types.
                        ecotopeDataControl1.ShowPhytoPlanktonData = surfaceWaterUnitNode.WFDType is EcotopeWaterTypeChlorophyll || surfaceWaterUnitNode.WFDType is EcotopeWaterTypeChlorophyllTransparency;
                        break;

                }

                if (!tabControl1.TabPages.Contains(tabPageEcology))
                {
                    // Index 3 puts the ecology tab back after the general, point-source and
                    // diffuse-source tabs, which is its designer position.
                    tabControl1.TabPages.Insert(3, tabPageEcology);
                }
            }
            else
            {
                if (tabControl1.TabPages.Contains(tabPageEcology))
                {
                    tabControl1.TabPages.Remove(tabPageEcology);
                }
            }


            // The node's sources are copied into evented lists so table adds and deletes raise
            // CollectionChanged. SourcesCollectionChanged forwards those to sourceNode.Add or
            // Remove.
            var diffuseSources = new EventedList<DiffuseSource>(sourceNode.DiffuseSources);
            var pointSources = new EventedList<PointSource>(sourceNode.PointSources);
            pointSources.CollectionChanged += SourcesCollectionChanged;
            diffuseSources.CollectionChanged += SourcesCollectionChanged;

            pointSourcesBindingSource.DataSource = pointSources;
            diffuseSourcesBindingSource.DataSource = diffuseSources;

            // The flow rows are rebuilt from the branches on every binding pass.
            incomingFlowsBindingSource.DataSource = GetFlows(sourceNode.IncomingBranches);
            outgoingFlowsBindingSource.DataSource = GetFlows(sourceNode.OutgoingBranches);

            settingBindings = false;
        }

        /// <summary>
        /// Unsubscribes from the previous list before taking the new project's list, so an old
        /// project no longer refreshes this view.
        /// </summary>
        private void SetSourceEmissionTypes()
        {
            if (sourceEmissionTypes != null)
            {
                sourceEmissionTypes.CollectionChanged -= updateComboBoxEmissionTypeDelayedEventHandler;
                ((INotifyPropertyChanged) sourceEmissionTypes).PropertyChanged -= updateComboBoxEmissionTypeDelayedEventHandler;
            }
            
            if (wfdProject != null)
            {
                sourceEmissionTypes = wfdProject.SourceEmissionTypes;
                sourceEmissionTypes.CollectionChanged += updateComboBoxEmissionTypeDelayedEventHandler;
                ((INotifyPropertyChanged) sourceEmissionTypes).PropertyChanged += updateComboBoxEmissionTypeDelayedEventHandler;
            }
            else
            {
                sourceEmissionTypes = null;
            }
            // Runs even without a project, which leaves an empty emission-type list and empty
            // editors.
            UpdateComboBoxEmissionType();
        }

        /// <summary>
        /// Same rewiring as SetSourceEmissionTypes, for user-defined substances, followed by a
        /// refresh of the substance editors and both emission tables.
        /// </summary>
        private void SetSubstances()
        {
            if (userDefinedSubstances != null)
            {
                userDefinedSubstances.CollectionChanged -= updateSubstancesDelayedEventHandler;
                userDefinedSubstances.PropertyChanged -= updateSubstancesDelayedEventHandler;
            }

            if (wfdProject != null)
            {
                userDefinedSubstances = wfdProject.UserDefinedSubstances;
                userDefinedSubstances.CollectionChanged += updateSubstancesDelayedEventHandler;
                userDefinedSubstances.PropertyChanged += updateSubstancesDelayedEventHandler;
            }
            else
            {
                userDefinedSubstances = null;
            }
                

            UpdateComboboxesSubstance();
            UpdateTableViewPointSourceEmissions();
            UpdateTableViewDiffuseSourceEmissions();
        }

        /// <summary>
        /// Detaches the change handler first, so filling the items and preselecting the node's type
        /// do not write WFDType back to the node.
        /// </summary>
        private void SetSupportedWatertypes(SurfaceWaterUnit surfaceWaterUnit, IEnumerable<WaterQuality.IWaterType> waterTypes)
        {
            comboBoxWFDType.SelectedValueChanged -= ComboBoxWfdTypeSelectedValueChanged;

            // On null the handler stays detached, so the combo cannot change the node until a
            // later call supplies types.
            if (waterTypes == null)
            {
                return;
            }

            comboBoxWFDType.Items.AddRange(waterTypes.ToArray());
            comboBoxWFDType.SelectedItem = surfaceWaterUnit.WFDType;
            comboBoxWFDType.SelectedValueChanged += ComboBoxWfdTypeSelectedValueChanged;
        }

        /// <summary>
        /// Shows the constant volume and surface fields or the time-dependent definitions table,
        /// and syncs the radio buttons with the node's DimensionalDataType.
        /// </summary>
        private void UpdateVisibilityDimensionControls()
        {
            if (sourceNode == null)
            {
                return;
            }

            var dimensionalDataTypeIsConstant = sourceNode.DimensionalDataType == DimensionalDataType.Constant;
            // Constant shows panel 1 (the volume and surface text boxes). Time-dependent shows
            // panel 2 (the definitions table).
            splitContainerDimensionData.Panel1Collapsed = !dimensionalDataTypeIsConstant;
            splitContainerDimensionData.Panel2Collapsed = dimensionalDataTypeIsConstant;

            // The handler is detached so checking a radio here does not write DimensionalDataType
            // back and call this method again.
            radioButtonDimensionDataTypeConstant.CheckedChanged -= RadioButtonDimensionDataTypeConstantCheckedChanged;

            // Only one radio is set. The other clears because both sit in panel1, the same radio
            // group.
            if (dimensionalDataTypeIsConstant && !radioButtonDimensionDataTypeConstant.Checked)
            {
                radioButtonDimensionDataTypeConstant.Checked = true;
            }
            else if (!dimensionalDataTypeIsConstant && !radioButtonDimensionDataTypeTimeDependent.Checked)
            {
                radioButtonDimensionDataTypeTimeDependent.Checked = true;
            }

            radioButtonDimensionDataTypeConstant.CheckedChanged += RadioButtonDimensionDataTypeConstantCheckedChanged;
        }

        /// <summary>
        /// The water-body, calculation-method and water-type controls are visible only for a
        /// surface water unit.
        /// </summary>
        private void UpdateVisibilitySwuControls()
        {
            var surfaceWaterUnit = sourceNode as SurfaceWaterUnit;
            labelWaterBodyName.Visible = surfaceWaterUnit != null;
            labelWaterBodyNameResult.Visible = surfaceWaterUnit != null;
            labelCalculationMethod.Visible = surfaceWaterUnit != null;
            comboBoxCalculationMethod.Visible = surfaceWaterUnit != null;
            labelWFDType.Visible = surfaceWaterUnit != null;
            comboBoxWFDType.Visible = surfaceWaterUnit != null;

            if (surfaceWaterUnit == null)
            {
                return;
            }

            // Both ecology controls share the ecology tab. The calculation method decides which
            // one is visible.
            switch (((SurfaceWaterUnit)sourceNode).EcologyCalculationMethod)
            {
                case EcologyCalculationMethod.RegionalKnowledgeRules:
                    ecologyTableControl1.Visible = true;
                    ecotopeDataControl1.Visible = false;
                    break;
                case EcologyCalculationMethod.Ecotopes:
                    ecologyTableControl1.Visible = false;
                    ecotopeDataControl1.Visible = true;
                    break;
            }
        }

        private void UpdateComboBoxEmissionType()
        {
            // Setting null before the new list forces the binding source to rebind, even if the
            // new list is equal.
            bindingSourceEmissionType.DataSource = null;
            // Types are keyed by UniqueDescription. Two types with the same description would make
            // ToDictionary throw ArgumentException.
            bindingSourceEmissionType.DataSource = sourceEmissionTypes != null 
                ? sourceEmissionTypes.ToDictionary(set => set.UniqueDescription).ToList() 
                : new List<KeyValuePair<string, SourceEmissionType>>();

            // The editors are rebuilt on each call because the filtered choices depend on the
            // sources present at that moment.
            tableViewPointSources.Columns[2].Editor = GenerateFilteredComboBoxTypeEditor(pointSourcesBindingSource);
            tableViewPointSources.BestFitColumns(false);
            tableViewDiffuseSources.Columns[0].Editor = GenerateFilteredComboBoxTypeEditor(diffuseSourcesBindingSource);
            tableViewDiffuseSources.BestFitColumns(false);
        }

        /// <summary>
        /// Offers only emission types that no source in the given binding source uses yet. For
        /// example, project types {A, B, C} with point sources using A gives B and C.
        /// </summary>
        private ComboBoxTypeEditor GenerateFilteredComboBoxTypeEditor(BindingSource source)
        {
            IEnumerable<SourceEmissionType> emissionTypesFiltered = null;

            // Before SetBindings the data source is the designer's Type object, so neither cast
            // matches and the editor gets an empty list.
            var pointSources = source.DataSource as IEnumerable<PointSource>;
            var diffuseSources = source.DataSource as IEnumerable<DiffuseSource>;

            if (pointSources != null)
            {
                emissionTypesFiltered = pointSources.Select(s => s.SourceEmissionType);
            }
            else if (diffuseSources != null)
            {
                emissionTypesFiltered = diffuseSources.Select(s => s.SourceEmissionType);
            }

            var items = sourceEmissionTypes == null || emissionTypesFiltered == null
                ? new EventedList<SourceEmissionType>()
                : new EventedList<SourceEmissionType>(sourceEmissionTypes.Except(emissionTypesFiltered));

            return new ComboBoxTypeEditor
            {
                ItemsMandatory = false,
                Items = items
            };
        }

        /// <summary>
        /// The substance list is built once, but the wrapping Select is deferred, so each
        /// enumeration of Items creates fresh wrappers. Both editors share that one query.
        /// </summary>
        private void UpdateComboboxesSubstance()
        {
            var substances = GetAllSubstances();
            var wrappedSubstances = substances.Select(s => new SubstanceWasteLoadWrapper(s));
            var substanceEditor = new ComboBoxTypeEditor { Items = wrappedSubstances };
            var substanceEditorDiffuse = new ComboBoxTypeEditor { Items = wrappedSubstances };
            tableViewPointSourceEmissions.Columns[0].Editor = substanceEditor;
            tableViewDiffuseSourceEmissions.Columns[0].Editor = substanceEditorDiffuse;
        }

        private void UpdateTableViewDimensionalDataDefinitions()
        {
            // Refilling is skipped while a definition cell is being edited.
            if (tableViewDimensionalDataDefinitions.IsEditing)
            {
                return;
            }

            bindingSourceDimensionalDataDefinitions.DataSource = null;
            // Only a time-dependent node binds its own definitions. Otherwise the table shows an
            // empty list that is not attached to the node.
            bindingSourceDimensionalDataDefinitions.DataSource = sourceNode != null && sourceNode.DimensionalDataType == DimensionalDataType.TimeDependent 
                ? sourceNode.DimensionalDataDefinitions 
                : new EventedList<DimensionalDataDefinition>();

            tableViewDimensionalDataDefinitions.BestFitColumns(false);
        }

        /// <summary>
        /// Shows the emissions of the focused point source, wrapped with the current substance
        /// list. The table is disabled when no source is focused.
        /// </summary>
        private void UpdateTableViewPointSourceEmissions()
        {
            var sourceNodePointSources = tableViewPointSources.CurrentFocusedRowObject as ISource;

            tableViewPointSourceEmissions.Enabled = sourceNodePointSources != null;
            var substances = GetAllSubstances();

            var emissions = sourceNodePointSources != null 
                ? new EventedList<EmissionWrapper>(sourceNodePointSources.Emissions.Select(e => new EmissionWrapper(e, substances)))
                : new EventedList<EmissionWrapper>();
            // A new list is created and subscribed on each call. The previous list is unbound, so
            // its subscription no longer receives table edits.
            emissions.CollectionChanged += PointSourceEmissionsCollectionChanged;
            pointSourceEmissionBindingSource.DataSource = emissions;

            tableViewPointSourceEmissions.BestFitColumns(false);
        }

        private void UpdateTableViewDiffuseSourceEmissions()
        {
            var sourceNodeDiffuseSources = tableViewDiffuseSources.CurrentFocusedRowObject as ISource;

            tableViewDiffuseSourceEmissions.Enabled = sourceNodeDiffuseSources != null;
            var substances = GetAllSubstances();

            var emissions = sourceNodeDiffuseSources != null
                ? new EventedList<EmissionWrapper>(sourceNodeDiffuseSources.Emissions.Select(e => new EmissionWrapper(e, substances)))
                : new EventedList<EmissionWrapper>();
            emissions.CollectionChanged += DiffuseSourceEmissionsCollectionChanged;
            diffuseSourceEmissionBindingSource.DataSource = emissions;

            tableViewDiffuseSourceEmissions.BestFitColumns(false);
        }

        /// <summary>
        /// Forwards an add or delete in the point-emission table to the focused point source.
        /// Nothing happens when no row is focused.
        /// </summary>
        private void PointSourceEmissionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var source = tableViewPointSources.CurrentFocusedRowObject as ISource;

            if (source == null)
            {
                return;
            }

            AddOrRemoveEmission(source, e);
        }

        private void DiffuseSourceEmissionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var source = tableViewDiffuseSources.CurrentFocusedRowObject as ISource;

            if (source == null)
            {
                return;
            }

            AddOrRemoveEmission(source, e);
        }

        /// <summary>
        /// e.Item must be an EmissionWrapper. Any action other than Add or Remove, a replace for
        /// example, throws ArgumentOutOfRangeException.
        /// </summary>
        private static void AddOrRemoveEmission(ISource source, NotifyCollectionChangingEventArgs e)
        {
            var emission = ((EmissionWrapper) e.Item).Emission;

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    source.Emissions.Add(emission);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    source.Emissions.Remove(emission);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void TableViewPointSourcesFocusedRowChangedChanged(object sender, EventArgs eventArgs)
        {
            UpdateTableViewPointSourceEmissions();
        }

        private void TableViewDiffuseSourcesFocusedRowChanged(object sender, EventArgs eventArgs)
        {
            UpdateTableViewDiffuseSourceEmissions();
        }

        private void PointSourceEmissionBindingSourceOnAddingNew(object sender, AddingNewEventArgs e)
        {
            AddNewEmission(e);
        }

        private void DiffuseSourceEmissionBindingSourceOnAddingNew(object sender, AddingNewEventArgs e)
        {
            AddNewEmission(e);
        }

        /// <summary>
        /// A new row gets the first substance of the combined list (knowledge base first, then
        /// user-defined), or an empty name when there are none. The binding source then adds the
        /// wrapper to the evented list, whose CollectionChanged puts the emission on the focused
        /// source.
        /// </summary>
        private void AddNewEmission(AddingNewEventArgs e)
        {
            var substances = GetAllSubstances();
            var substance = substances.FirstOrDefault();

            var emission = new Emission {Substance = substance == null ? "" : substance.Name};

            e.NewObject = new EmissionWrapper(emission, substances);
        }

        /// <summary>
        /// Rebuilds the editor after a node change, except where a rebuild would disturb an edit or
        /// show a water type that does not fit.
        /// </summary>
        private void NodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (settingBindings || suspended)
            {
                return;
            }

            // The emission-type editors are refreshed before the early returns below, so they
            // follow even the changes that skip the rebuild.
            UpdateComboBoxEmissionType();

            // While a source row is being edited the rebuild is skipped, so the open cell is not
            // replaced.
            if (tableViewPointSources.IsEditing || tableViewDiffuseSources.IsEditing)
            {
                return;
            }

            // Id changes are ignored whatever their casing, for example "Id" or "ID".
            if (e.PropertyName.ToUpper() == "ID")
            {
                return;
            }

            // Events whose sender is a Function do not trigger a rebuild.
            if (sender is ObraZo.Functions.Function)
            {
                return;
            }

            // A water type the current method does not support leaves the editor as it is, instead
            // of rebuilding with a type the combo cannot show.
            if (sender is SurfaceWaterUnit && (e.PropertyName == "WFDType" || e.PropertyName == "EcologicalData"))
            {
                if (wfdProject != null)
                {
                    var surfaceWaterUnit = (SurfaceWaterUnit)sender;

                    if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules &&
                        !wfdProject.KnowledgeBaseModel.SupportedWaterTypes.Contains(surfaceWaterUnit.WFDType))
                    {
                        // return if you enter a wrong WFD type, do not update content.
                        return;
                    }

                    if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes &&
                        !wfdProject.SupportedEcotopeWaterTypes.OfType<WaterQuality.IWaterType>().Contains(surfaceWaterUnit.WFDType))
                    {
                        // return if you enter a wrong WFD type, do not update content.
                        return;
                    }
                }
            }

            InitializeEditorForNode();
        }

        /// <summary>
        /// Pushes the chosen method to the node at once. Only this binding is written: validating all
        /// children writes every bound value (under Mono even unchanged ones), and each write rebuilds
        /// the editor from the node, which loses the choice and sets the combo box again.
        /// </summary>
        private void ComboBoxCalculationMethodSelectedValueChanged(object sender, EventArgs e)
        {
            // With no SelectedValue binding (no surface water unit, or bindings cleared) the
            // null-conditional makes this a no-op.
            comboBoxCalculationMethod.DataBindings["SelectedValue"]?.WriteValue();
        }

        /// <summary>
        /// The cast to SurfaceWaterUnit holds because only SetSupportedWatertypes attaches this
        /// handler, and it is only called for surface water units.
        /// </summary>
        private void ComboBoxWfdTypeSelectedValueChanged(object sender, EventArgs e)
        {
            ((SurfaceWaterUnit)sourceNode).WFDType = (WaterQuality.IWaterType) comboBoxWFDType.SelectedItem;
        }

        private void TextBoxTagValidating(object sender, CancelEventArgs e)
        {
            // On an empty tag the last non-empty value is buffered and an error icon is shown.
            // e.Cancel keeps focus in the box.
            if (sourceNode != null && string.IsNullOrEmpty(textBoxTag.Text))
            {
                // Once the node's Tag is already empty, the buffer is not overwritten, so repeated
                // validations keep the original value.
                if (string.IsNullOrEmpty(sourceNode.Tag) == false)
                {
                    bufferedSourceNodeTag = sourceNode.Tag;
                }

                errorProvider.SetError(textBoxTag, Resources.Tag_value_cannot_be_empty);
                e.Cancel = true;
            }
            else
            {
                errorProvider.Clear();
            }
        }

        private void TextBoxTagKeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is the ASCII Escape key. Escape restores the buffered tag only when the
            // node's Tag is empty and a buffer exists.
            const char escKey = (char)27;
            if (e.KeyChar == escKey && string.IsNullOrEmpty(sourceNode.Tag) && !string.IsNullOrEmpty(bufferedSourceNodeTag))
            {
                sourceNode.Tag = bufferedSourceNodeTag;
                errorProvider.Clear();
                // Focus moves off the text box so it is not validated again with the empty text.
                labelTag.Focus();
            }
        }

        /// <summary>
        /// Only the constant radio has this handler. CheckedChanged fires both when it is checked
        /// and when it is unchecked, so both choices are written to the node.
        /// </summary>
        private void RadioButtonDimensionDataTypeConstantCheckedChanged(object sender, EventArgs e)
        {
            sourceNode.DimensionalDataType = radioButtonDimensionDataTypeConstant.Checked
                ? DimensionalDataType.Constant
                : DimensionalDataType.TimeDependent;
            UpdateVisibilityDimensionControls();
            UpdateTableViewDimensionalDataDefinitions();
        }

        /// <summary>
        /// Applies a source added or deleted in either sources table to the node. Items that are
        /// not an ISource are ignored.
        /// </summary>
        private void SourcesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var source = e.Item as ISource;

            if (source == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    sourceNode.Add(source);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    sourceNode.Remove(source);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The emission-type editors are refreshed so a newly used type drops out of the
            // choices, and a removed source's type becomes available again.
            UpdateComboBoxEmissionType();
        }

        /// <summary>
        /// Makes one row per flow. A link with three flows gives three rows sharing that Link. Each
        /// branch is cast to WFDLink by the foreach, so any other branch type throws
        /// InvalidCastException.
        /// </summary>
        private static List<FlowLinkInfo> GetFlows(IEnumerable<IBranch> links)
        {
            var result = new List<FlowLinkInfo>();
            foreach (WFDLink link in links)
            {
                result.AddRange(link.Flows.Select(flow => new FlowLinkInfo { Link = link, Flow = flow}));
            }
            return result;
        }

        /// <summary>
        /// Without a project's substance list the result is empty, which also empties the substance
        /// editors.
        /// </summary>
        private List<WaterQuality.ISubstance> GetAllSubstances()
        {
            if (userDefinedSubstances == null)
            {
                return new List<WaterQuality.ISubstance>();
            }

            // Knowledge-base substances come before user-defined ones, filtered to ISubstance.
            // This order decides the default substance that AddNewEmission picks.
            return wfdProject.KnowledgeBaseModel.GetAllSubstances(true).Concat(userDefinedSubstances.OfType<WaterQuality.ISubstance>()).ToList();
        }

        /// <summary>
        /// Only selecting a source node retargets the editor. Any other selection keeps the current
        /// node.
        /// </summary>
        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedNode = e.Item as ISourceNode;
            if (selectedNode != null)
            {
                Data = selectedNode;
            }
        }

        /// <summary>
        /// The designer-created controls and binding sources. Their layout and most settings come
        /// from the resource file through ApplyResources.
        /// </summary>
        private IContainer components;
        private BindingSource pointSourcesBindingSource;
        private BindingSource pointSourceEmissionBindingSource;
        private BindingSource incomingFlowsBindingSource;
        private BindingSource outgoingFlowsBindingSource;
        private BindingSource diffuseSourcesBindingSource;
        private BindingSource bindingSourceEmissionType;
        private BindingSource diffuseSourceEmissionBindingSource;
        private Panel panelMain;
        private Label labelWFDType;
        private TextBox textBoxName;
        private TextBox textBoxId;
        private Label labelWaterBodyName;
        private Label labelName;
        private Label labelId;
        private TabControl tabControl1;
        private TabPage tabPageGeneralData;
        private Label label5;
        private TextBox textBoxHorizonSurf;
        private TextBox textBoxVol;
        private Label label6;
        private TabPage tabPagePointSourceEmissions;
        private SplitContainer splitContainer1;
        private TableView tableViewPointSources;
        private TableView tableViewPointSourceEmissions;
        private TabPage tabPageDiffuseSourceEmissions;
        private SplitContainer splitContainer2;
        private TableView tableViewDiffuseSourceEmissions;
        private TabPage tabPageEcology;
        private EcologyTableControl ecologyTableControl1;
        private EcotopeDataControl ecotopeDataControl1;
        private TabPage NodeExchanges;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label3;
        private Label label4;
        private Label labelWaterBodyNameResult;
        private ComboBox comboBoxWFDType;
        private ComboBox comboBoxCalculationMethod;
        private Label labelCalculationMethod;
        private TextBox textBoxTag;
        private Label labelTag;
        private ErrorProvider errorProvider;
        private TableView tableViewDiffuseSources;
        private TableView tableViewIncomingFlows;
        private TableView tableViewOutgoingFlows;
        private Label labelDimensionDataType;
        private RadioButton radioButtonDimensionDataTypeTimeDependent;
        private RadioButton radioButtonDimensionDataTypeConstant;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private SplitContainer splitContainerDimensionData;
        private TableView tableViewDimensionalDataDefinitions;
        private BindingSource bindingSourceDimensionalDataDefinitions;

        /// <summary>
        /// Wires comboBoxCalculationMethod's SelectedValueChanged here. comboBoxWFDType's handler
        /// is attached later by SetSupportedWatertypes, and the tab pages are added in the order
        /// that SetBindings relies on when it re-inserts the ecology tab.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(WFDNodeEditorView));
            splitContainer1 = new SplitContainer();
            tableViewPointSources = new TableView();
            tableViewPointSourceEmissions = new TableView();
            bindingSourceEmissionType = new BindingSource(components);
            splitContainer2 = new SplitContainer();
            tableViewDiffuseSources = new TableView();
            tableViewDiffuseSourceEmissions = new TableView();
            panelMain = new Panel();
            textBoxTag = new TextBox();
            labelTag = new Label();
            comboBoxCalculationMethod = new ComboBox();
            labelCalculationMethod = new Label();
            comboBoxWFDType = new ComboBox();
            labelWaterBodyNameResult = new Label();
            labelWFDType = new Label();
            textBoxName = new TextBox();
            textBoxId = new TextBox();
            labelWaterBodyName = new Label();
            labelName = new Label();
            labelId = new Label();
            tabControl1 = new TabControl();
            tabPageGeneralData = new TabPage();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1 = new Panel();
            labelDimensionDataType = new Label();
            radioButtonDimensionDataTypeTimeDependent = new RadioButton();
            radioButtonDimensionDataTypeConstant = new RadioButton();
            splitContainerDimensionData = new SplitContainer();
            textBoxVol = new TextBox();
            label5 = new Label();
            label6 = new Label();
            textBoxHorizonSurf = new TextBox();
            tableViewDimensionalDataDefinitions = new TableView();
            tabPagePointSourceEmissions = new TabPage();
            tabPageDiffuseSourceEmissions = new TabPage();
            tabPageEcology = new TabPage();
            ecologyTableControl1 = new EcologyTableControl();
            ecotopeDataControl1 = new EcotopeDataControl();
            NodeExchanges = new TabPage();
            tableLayoutPanel2 = new TableLayoutPanel();
            label3 = new Label();
            label4 = new Label();
            tableViewIncomingFlows = new TableView();
            tableViewOutgoingFlows = new TableView();
            errorProvider = new ErrorProvider(components);
            outgoingFlowsBindingSource = new BindingSource(components);
            incomingFlowsBindingSource = new BindingSource(components);
            diffuseSourcesBindingSource = new BindingSource(components);
            pointSourcesBindingSource = new BindingSource(components);
            pointSourceEmissionBindingSource = new BindingSource(components);
            diffuseSourceEmissionBindingSource = new BindingSource(components);
            bindingSourceDimensionalDataDefinitions = new BindingSource(components);
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)tableViewPointSources).BeginInit();
            ((ISupportInitialize)tableViewPointSourceEmissions).BeginInit();
            ((ISupportInitialize)bindingSourceEmissionType).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((ISupportInitialize)tableViewDiffuseSources).BeginInit();
            ((ISupportInitialize)tableViewDiffuseSourceEmissions).BeginInit();
            panelMain.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPageGeneralData.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            splitContainerDimensionData.Panel1.SuspendLayout();
            splitContainerDimensionData.Panel2.SuspendLayout();
            splitContainerDimensionData.SuspendLayout();
            ((ISupportInitialize)tableViewDimensionalDataDefinitions).BeginInit();
            tabPagePointSourceEmissions.SuspendLayout();
            tabPageDiffuseSourceEmissions.SuspendLayout();
            tabPageEcology.SuspendLayout();
            NodeExchanges.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)tableViewIncomingFlows).BeginInit();
            ((ISupportInitialize)tableViewOutgoingFlows).BeginInit();
            ((ISupportInitialize)errorProvider).BeginInit();
            ((ISupportInitialize)outgoingFlowsBindingSource).BeginInit();
            ((ISupportInitialize)incomingFlowsBindingSource).BeginInit();
            ((ISupportInitialize)diffuseSourcesBindingSource).BeginInit();
            ((ISupportInitialize)pointSourcesBindingSource).BeginInit();
            ((ISupportInitialize)pointSourceEmissionBindingSource).BeginInit();
            ((ISupportInitialize)diffuseSourceEmissionBindingSource).BeginInit();
            ((ISupportInitialize)bindingSourceDimensionalDataDefinitions).BeginInit();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(tableViewPointSources);
            splitContainer1.Panel2.Controls.Add(tableViewPointSourceEmissions);
            // 
            // tableViewPointSources
            // 
            tableViewPointSources.AllowAddNewRow = true;
            tableViewPointSources.AllowColumnSorting = false;
            tableViewPointSources.AllowDeleteRow = true;
            tableViewPointSources.AutoGenerateColumns = false;
            tableViewPointSources.ColumnAutoWidth = false;
            tableViewPointSources.DisplayCellFilter = null;
            resources.ApplyResources(tableViewPointSources, "tableViewPointSources");
            tableViewPointSources.HeaderHeigth = -1;
            tableViewPointSources.InputValidator = null;
            tableViewPointSources.InvalidCellBackgroundColor = Color.Tomato;
            tableViewPointSources.InvalidCellFilter = null;
            tableViewPointSources.MultipleCellEdit = false;
            tableViewPointSources.MultiSelect = true;
            ((Control)tableViewPointSources).Name = "tableViewPointSources";
            tableViewPointSources.ReadOnly = false;
            tableViewPointSources.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewPointSources.ReadOnlyCellFilter = null;
            tableViewPointSources.ReadOnlyCellForeColor = Color.Black;
            tableViewPointSources.RowHeight = -1;
            tableViewPointSources.RowSelect = false;
            tableViewPointSources.RowValidator = null;
            tableViewPointSources.EditButtons = true;
            tableViewPointSources.ShowRowNumbers = false;
            tableViewPointSources.UseCenteredHeaderText = false;
            // 
            // tableViewPointSourceEmissions
            // 
            tableViewPointSourceEmissions.AllowAddNewRow = true;
            tableViewPointSourceEmissions.AllowColumnSorting = true;
            tableViewPointSourceEmissions.AllowDeleteRow = true;
            tableViewPointSourceEmissions.AutoGenerateColumns = false;
            tableViewPointSourceEmissions.ColumnAutoWidth = false;
            tableViewPointSourceEmissions.DisplayCellFilter = null;
            resources.ApplyResources(tableViewPointSourceEmissions, "tableViewPointSourceEmissions");
            tableViewPointSourceEmissions.HeaderHeigth = -1;
            tableViewPointSourceEmissions.InputValidator = null;
            tableViewPointSourceEmissions.InvalidCellBackgroundColor = Color.Tomato;
            tableViewPointSourceEmissions.InvalidCellFilter = null;
            tableViewPointSourceEmissions.MultipleCellEdit = true;
            tableViewPointSourceEmissions.MultiSelect = true;
            ((Control)tableViewPointSourceEmissions).Name = "tableViewPointSourceEmissions";
            tableViewPointSourceEmissions.ReadOnly = false;
            tableViewPointSourceEmissions.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewPointSourceEmissions.ReadOnlyCellFilter = null;
            tableViewPointSourceEmissions.ReadOnlyCellForeColor = Color.LightGray;
            tableViewPointSourceEmissions.RowHeight = -1;
            tableViewPointSourceEmissions.RowSelect = false;
            tableViewPointSourceEmissions.RowValidator = null;
            tableViewPointSourceEmissions.EditButtons = true;
            tableViewPointSourceEmissions.ShowRowNumbers = false;
            tableViewPointSourceEmissions.UseCenteredHeaderText = false;
            // 
            // bindingSourceEmissionType
            // 
            bindingSourceEmissionType.DataSource = typeof(Dictionary<string, SourceEmissionType>);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(splitContainer2, "splitContainer2");
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(tableViewDiffuseSources);
            splitContainer2.Panel2.Controls.Add(tableViewDiffuseSourceEmissions);
            // 
            // tableViewDiffuseSources
            // 
            tableViewDiffuseSources.AllowAddNewRow = true;
            tableViewDiffuseSources.AllowColumnSorting = false;
            tableViewDiffuseSources.AllowDeleteRow = true;
            tableViewDiffuseSources.AutoGenerateColumns = false;
            tableViewDiffuseSources.ColumnAutoWidth = false;
            tableViewDiffuseSources.DisplayCellFilter = null;
            resources.ApplyResources(tableViewDiffuseSources, "tableViewDiffuseSources");
            tableViewDiffuseSources.HeaderHeigth = -1;
            tableViewDiffuseSources.InputValidator = null;
            tableViewDiffuseSources.InvalidCellBackgroundColor = Color.Tomato;
            tableViewDiffuseSources.InvalidCellFilter = null;
            tableViewDiffuseSources.MultipleCellEdit = true;
            tableViewDiffuseSources.MultiSelect = true;
            ((Control)tableViewDiffuseSources).Name = "tableViewDiffuseSources";
            tableViewDiffuseSources.ReadOnly = false;
            tableViewDiffuseSources.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewDiffuseSources.ReadOnlyCellFilter = null;
            tableViewDiffuseSources.ReadOnlyCellForeColor = Color.Black;
            tableViewDiffuseSources.RowHeight = -1;
            tableViewDiffuseSources.RowSelect = false;
            tableViewDiffuseSources.RowValidator = null;
            tableViewDiffuseSources.EditButtons = true;
            tableViewDiffuseSources.ShowRowNumbers = false;
            tableViewDiffuseSources.UseCenteredHeaderText = false;
            // 
            // tableViewDiffuseSourceEmissions
            // 
            tableViewDiffuseSourceEmissions.AllowAddNewRow = true;
            tableViewDiffuseSourceEmissions.AllowColumnSorting = true;
            tableViewDiffuseSourceEmissions.AllowDeleteRow = true;
            tableViewDiffuseSourceEmissions.AutoGenerateColumns = false;
            tableViewDiffuseSourceEmissions.ColumnAutoWidth = false;
            tableViewDiffuseSourceEmissions.DisplayCellFilter = null;
            resources.ApplyResources(tableViewDiffuseSourceEmissions, "tableViewDiffuseSourceEmissions");
            tableViewDiffuseSourceEmissions.HeaderHeigth = -1;
            tableViewDiffuseSourceEmissions.InputValidator = null;
            tableViewDiffuseSourceEmissions.InvalidCellBackgroundColor = Color.Tomato;
            tableViewDiffuseSourceEmissions.InvalidCellFilter = null;
            tableViewDiffuseSourceEmissions.MultipleCellEdit = true;
            tableViewDiffuseSourceEmissions.MultiSelect = true;
            ((Control)tableViewDiffuseSourceEmissions).Name = "tableViewDiffuseSourceEmissions";
            tableViewDiffuseSourceEmissions.ReadOnly = false;
            tableViewDiffuseSourceEmissions.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewDiffuseSourceEmissions.ReadOnlyCellFilter = null;
            tableViewDiffuseSourceEmissions.ReadOnlyCellForeColor = Color.LightGray;
            tableViewDiffuseSourceEmissions.RowHeight = -1;
            tableViewDiffuseSourceEmissions.RowSelect = false;
            tableViewDiffuseSourceEmissions.RowValidator = null;
            tableViewDiffuseSourceEmissions.EditButtons = true;
            tableViewDiffuseSourceEmissions.ShowRowNumbers = false;
            tableViewDiffuseSourceEmissions.UseCenteredHeaderText = false;
            // 
            // panelMain
            // 
            panelMain.Controls.Add(textBoxTag);
            panelMain.Controls.Add(labelTag);
            panelMain.Controls.Add(comboBoxCalculationMethod);
            panelMain.Controls.Add(labelCalculationMethod);
            panelMain.Controls.Add(comboBoxWFDType);
            panelMain.Controls.Add(labelWaterBodyNameResult);
            panelMain.Controls.Add(labelWFDType);
            panelMain.Controls.Add(textBoxName);
            panelMain.Controls.Add(textBoxId);
            panelMain.Controls.Add(labelWaterBodyName);
            panelMain.Controls.Add(labelName);
            panelMain.Controls.Add(labelId);
            resources.ApplyResources(panelMain, "panelMain");
            panelMain.Name = "panelMain";
            // 
            // textBoxTag
            // 
            resources.ApplyResources(textBoxTag, "textBoxTag");
            textBoxTag.Name = "textBoxTag";
            textBoxTag.KeyPress += TextBoxTagKeyPress;
            textBoxTag.Validating += TextBoxTagValidating;
            // 
            // labelTag
            // 
            resources.ApplyResources(labelTag, "labelTag");
            labelTag.Name = "labelTag";
            // 
            // comboBoxCalculationMethod
            // 
            comboBoxCalculationMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(comboBoxCalculationMethod, "comboBoxCalculationMethod");
            comboBoxCalculationMethod.FormattingEnabled = true;
            comboBoxCalculationMethod.Name = "comboBoxCalculationMethod";
            comboBoxCalculationMethod.SelectedValueChanged += ComboBoxCalculationMethodSelectedValueChanged;
            // 
            // labelCalculationMethod
            // 
            resources.ApplyResources(labelCalculationMethod, "labelCalculationMethod");
            labelCalculationMethod.Name = "labelCalculationMethod";
            // 
            // comboBoxWFDType
            // 
            comboBoxWFDType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxWFDType.FormattingEnabled = true;
            resources.ApplyResources(comboBoxWFDType, "comboBoxWFDType");
            comboBoxWFDType.Name = "comboBoxWFDType";
            // 
            // labelWaterBodyNameResult
            // 
            resources.ApplyResources(labelWaterBodyNameResult, "labelWaterBodyNameResult");
            labelWaterBodyNameResult.Name = "labelWaterBodyNameResult";
            // 
            // labelWFDType
            // 
            resources.ApplyResources(labelWFDType, "labelWFDType");
            labelWFDType.Name = "labelWFDType";
            // 
            // textBoxName
            // 
            resources.ApplyResources(textBoxName, "textBoxName");
            textBoxName.Name = "textBoxName";
            // 
            // textBoxId
            // 
            resources.ApplyResources(textBoxId, "textBoxId");
            textBoxId.Name = "textBoxId";
            // 
            // labelWaterBodyName
            // 
            resources.ApplyResources(labelWaterBodyName, "labelWaterBodyName");
            labelWaterBodyName.Name = "labelWaterBodyName";
            // 
            // labelName
            // 
            resources.ApplyResources(labelName, "labelName");
            labelName.Name = "labelName";
            // 
            // labelId
            // 
            resources.ApplyResources(labelId, "labelId");
            labelId.Name = "labelId";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageGeneralData);
            tabControl1.Controls.Add(tabPagePointSourceEmissions);
            tabControl1.Controls.Add(tabPageDiffuseSourceEmissions);
            tabControl1.Controls.Add(tabPageEcology);
            tabControl1.Controls.Add(NodeExchanges);
            resources.ApplyResources(tabControl1, "tabControl1");
            tabControl1.Multiline = true;
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            // 
            // tabPageGeneralData
            // 
            tabPageGeneralData.Controls.Add(tableLayoutPanel1);
            resources.ApplyResources(tabPageGeneralData, "tabPageGeneralData");
            tabPageGeneralData.Name = "tabPageGeneralData";
            tabPageGeneralData.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(panel1, 0, 0);
            tableLayoutPanel1.Controls.Add(splitContainerDimensionData, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            panel1.Controls.Add(labelDimensionDataType);
            panel1.Controls.Add(radioButtonDimensionDataTypeTimeDependent);
            panel1.Controls.Add(radioButtonDimensionDataTypeConstant);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // labelDimensionDataType
            // 
            resources.ApplyResources(labelDimensionDataType, "labelDimensionDataType");
            labelDimensionDataType.Name = "labelDimensionDataType";
            // 
            // radioButtonDimensionDataTypeTimeDependent
            // 
            resources.ApplyResources(radioButtonDimensionDataTypeTimeDependent, "radioButtonDimensionDataTypeTimeDependent");
            radioButtonDimensionDataTypeTimeDependent.Name = "radioButtonDimensionDataTypeTimeDependent";
            radioButtonDimensionDataTypeTimeDependent.UseVisualStyleBackColor = true;
            // 
            // radioButtonDimensionDataTypeConstant
            // 
            resources.ApplyResources(radioButtonDimensionDataTypeConstant, "radioButtonDimensionDataTypeConstant");
            radioButtonDimensionDataTypeConstant.Checked = true;
            radioButtonDimensionDataTypeConstant.Name = "radioButtonDimensionDataTypeConstant";
            radioButtonDimensionDataTypeConstant.TabStop = true;
            radioButtonDimensionDataTypeConstant.UseVisualStyleBackColor = true;
            radioButtonDimensionDataTypeConstant.CheckedChanged += RadioButtonDimensionDataTypeConstantCheckedChanged;
            // 
            // splitContainerDimensionData
            // 
            resources.ApplyResources(splitContainerDimensionData, "splitContainerDimensionData");
            splitContainerDimensionData.Name = "splitContainerDimensionData";
            splitContainerDimensionData.Panel1.Controls.Add(textBoxVol);
            splitContainerDimensionData.Panel1.Controls.Add(label5);
            splitContainerDimensionData.Panel1.Controls.Add(label6);
            splitContainerDimensionData.Panel1.Controls.Add(textBoxHorizonSurf);
            splitContainerDimensionData.Panel2.Controls.Add(tableViewDimensionalDataDefinitions);
            // 
            // textBoxVol
            // 
            resources.ApplyResources(textBoxVol, "textBoxVol");
            textBoxVol.Name = "textBoxVol";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // textBoxHorizonSurf
            // 
            resources.ApplyResources(textBoxHorizonSurf, "textBoxHorizonSurf");
            textBoxHorizonSurf.Name = "textBoxHorizonSurf";
            // 
            // tableViewDimensionalDataDefinitions
            // 
            tableViewDimensionalDataDefinitions.AllowAddNewRow = true;
            tableViewDimensionalDataDefinitions.AllowColumnSorting = true;
            tableViewDimensionalDataDefinitions.AllowDeleteRow = true;
            tableViewDimensionalDataDefinitions.AutoGenerateColumns = true;
            tableViewDimensionalDataDefinitions.ColumnAutoWidth = false;
            tableViewDimensionalDataDefinitions.Data = null;
            tableViewDimensionalDataDefinitions.DisplayCellFilter = null;
            resources.ApplyResources(tableViewDimensionalDataDefinitions, "tableViewDimensionalDataDefinitions");
            tableViewDimensionalDataDefinitions.FocusedRowIndex = int.MinValue;
            tableViewDimensionalDataDefinitions.HeaderHeigth = -1;
            tableViewDimensionalDataDefinitions.Image = null;
            tableViewDimensionalDataDefinitions.InputValidator = null;
            tableViewDimensionalDataDefinitions.InvalidCellBackgroundColor = Color.Tomato;
            tableViewDimensionalDataDefinitions.InvalidCellFilter = null;
            tableViewDimensionalDataDefinitions.MultipleCellEdit = true;
            tableViewDimensionalDataDefinitions.MultiSelect = true;
            ((Control)tableViewDimensionalDataDefinitions).Name = "tableViewDimensionalDataDefinitions";
            tableViewDimensionalDataDefinitions.ReadOnly = false;
            tableViewDimensionalDataDefinitions.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewDimensionalDataDefinitions.ReadOnlyCellFilter = null;
            tableViewDimensionalDataDefinitions.ReadOnlyCellForeColor = Color.Black;
            tableViewDimensionalDataDefinitions.RowHeight = -1;
            tableViewDimensionalDataDefinitions.RowSelect = false;
            tableViewDimensionalDataDefinitions.RowValidator = null;
            tableViewDimensionalDataDefinitions.ShowRowNumbers = false;
            tableViewDimensionalDataDefinitions.UseCenteredHeaderText = false;
            // 
            // tabPagePointSourceEmissions
            // 
            tabPagePointSourceEmissions.Controls.Add(splitContainer1);
            resources.ApplyResources(tabPagePointSourceEmissions, "tabPagePointSourceEmissions");
            tabPagePointSourceEmissions.Name = "tabPagePointSourceEmissions";
            tabPagePointSourceEmissions.UseVisualStyleBackColor = true;
            // 
            // tabPageDiffuseSourceEmissions
            // 
            tabPageDiffuseSourceEmissions.Controls.Add(splitContainer2);
            resources.ApplyResources(tabPageDiffuseSourceEmissions, "tabPageDiffuseSourceEmissions");
            tabPageDiffuseSourceEmissions.Name = "tabPageDiffuseSourceEmissions";
            tabPageDiffuseSourceEmissions.UseVisualStyleBackColor = true;
            // 
            // tabPageEcology
            // 
            tabPageEcology.Controls.Add(ecologyTableControl1);
            tabPageEcology.Controls.Add(ecotopeDataControl1);
            resources.ApplyResources(tabPageEcology, "tabPageEcology");
            tabPageEcology.Name = "tabPageEcology";
            tabPageEcology.UseVisualStyleBackColor = true;
            // 
            // ecologyTableControl1
            // 
            ecologyTableControl1.DataSource = null;
            resources.ApplyResources(ecologyTableControl1, "ecologyTableControl1");
            ecologyTableControl1.KnowledgeBaseModel = null;
            ecologyTableControl1.Name = "ecologyTableControl1";
            ecologyTableControl1.WaterType = null;
            // 
            // ecotopeDataControl1
            // 
            resources.ApplyResources(ecotopeDataControl1, "ecotopeDataControl1");
            ecotopeDataControl1.EcotopeData = null;
            ecotopeDataControl1.Name = "ecotopeDataControl1";
            ecotopeDataControl1.ShowPhytoPlanktonData = false;
            // 
            // NodeExchanges
            // 
            NodeExchanges.Controls.Add(tableLayoutPanel2);
            resources.ApplyResources(NodeExchanges, "NodeExchanges");
            NodeExchanges.Name = "NodeExchanges";
            NodeExchanges.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(label3, 0, 0);
            tableLayoutPanel2.Controls.Add(label4, 1, 0);
            tableLayoutPanel2.Controls.Add(tableViewIncomingFlows, 0, 1);
            tableLayoutPanel2.Controls.Add(tableViewOutgoingFlows, 1, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // tableViewIncomingFlows
            // 
            tableViewIncomingFlows.AllowAddNewRow = false;
            tableViewIncomingFlows.AllowColumnSorting = false;
            tableViewIncomingFlows.AllowDeleteRow = false;
            tableViewIncomingFlows.AutoGenerateColumns = false;
            tableViewIncomingFlows.ColumnAutoWidth = false;
            tableViewIncomingFlows.DisplayCellFilter = null;
            resources.ApplyResources(tableViewIncomingFlows, "tableViewIncomingFlows");
            tableViewIncomingFlows.HeaderHeigth = -1;
            tableViewIncomingFlows.InputValidator = null;
            tableViewIncomingFlows.InvalidCellBackgroundColor = Color.Tomato;
            tableViewIncomingFlows.InvalidCellFilter = null;
            tableViewIncomingFlows.MultipleCellEdit = true;
            tableViewIncomingFlows.MultiSelect = true;
            ((Control)tableViewIncomingFlows).Name = "tableViewIncomingFlows";
            tableViewIncomingFlows.ReadOnly = false;
            tableViewIncomingFlows.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewIncomingFlows.ReadOnlyCellFilter = null;
            tableViewIncomingFlows.ReadOnlyCellForeColor = Color.Black;
            tableViewIncomingFlows.RowHeight = -1;
            tableViewIncomingFlows.RowSelect = false;
            tableViewIncomingFlows.RowValidator = null;
            tableViewIncomingFlows.EditButtons = true;
            tableViewIncomingFlows.ShowRowNumbers = false;
            tableViewIncomingFlows.UseCenteredHeaderText = false;
            // 
            // tableViewOutgoingFlows
            // 
            tableViewOutgoingFlows.AllowAddNewRow = false;
            tableViewOutgoingFlows.AllowColumnSorting = false;
            tableViewOutgoingFlows.AllowDeleteRow = false;
            tableViewOutgoingFlows.AutoGenerateColumns = false;
            tableViewOutgoingFlows.ColumnAutoWidth = false;
            tableViewOutgoingFlows.DisplayCellFilter = null;
            resources.ApplyResources(tableViewOutgoingFlows, "tableViewOutgoingFlows");
            tableViewOutgoingFlows.HeaderHeigth = -1;
            tableViewOutgoingFlows.InputValidator = null;
            tableViewOutgoingFlows.InvalidCellBackgroundColor = Color.Tomato;
            tableViewOutgoingFlows.InvalidCellFilter = null;
            tableViewOutgoingFlows.MultipleCellEdit = true;
            tableViewOutgoingFlows.MultiSelect = true;
            ((Control)tableViewOutgoingFlows).Name = "tableViewOutgoingFlows";
            tableViewOutgoingFlows.ReadOnly = false;
            tableViewOutgoingFlows.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            tableViewOutgoingFlows.ReadOnlyCellFilter = null;
            tableViewOutgoingFlows.ReadOnlyCellForeColor = Color.Black;
            tableViewOutgoingFlows.RowHeight = -1;
            tableViewOutgoingFlows.RowSelect = false;
            tableViewOutgoingFlows.RowValidator = null;
            tableViewOutgoingFlows.EditButtons = true;
            tableViewOutgoingFlows.ShowRowNumbers = false;
            tableViewOutgoingFlows.UseCenteredHeaderText = false;
            // 
            // errorProvider
            // 
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            errorProvider.ContainerControl = this;
            // 
            // outgoingFlowsBindingSource
            // 
            outgoingFlowsBindingSource.DataSource = typeof(FlowLinkInfo);
            // 
            // incomingFlowsBindingSource
            // 
            incomingFlowsBindingSource.DataSource = typeof(FlowLinkInfo);
            // 
            // diffuseSourcesBindingSource
            // 
            diffuseSourcesBindingSource.DataSource = typeof(DiffuseSource);
            // 
            // pointSourcesBindingSource
            // 
            pointSourcesBindingSource.DataSource = typeof(PointSource);
            // 
            // pointSourceEmissionBindingSource
            // 
            pointSourceEmissionBindingSource.AllowNew = true;
            pointSourceEmissionBindingSource.DataSource = typeof(EmissionWrapper);
            // 
            // diffuseSourceEmissionBindingSource
            // 
            diffuseSourceEmissionBindingSource.AllowNew = true;
            diffuseSourceEmissionBindingSource.DataSource = typeof(EmissionWrapper);
            // 
            // WFDNodeEditorView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControl1);
            Controls.Add(panelMain);
            Name = "WFDNodeEditorView";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)tableViewPointSources).EndInit();
            ((ISupportInitialize)tableViewPointSourceEmissions).EndInit();
            ((ISupportInitialize)bindingSourceEmissionType).EndInit();
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            splitContainer2.ResumeLayout(false);
            ((ISupportInitialize)tableViewDiffuseSources).EndInit();
            ((ISupportInitialize)tableViewDiffuseSourceEmissions).EndInit();
            panelMain.ResumeLayout(false);
            panelMain.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPageGeneralData.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            splitContainerDimensionData.Panel1.ResumeLayout(false);
            splitContainerDimensionData.Panel1.PerformLayout();
            splitContainerDimensionData.Panel2.ResumeLayout(false);
            splitContainerDimensionData.ResumeLayout(false);
            ((ISupportInitialize)tableViewDimensionalDataDefinitions).EndInit();
            tabPagePointSourceEmissions.ResumeLayout(false);
            tabPageDiffuseSourceEmissions.ResumeLayout(false);
            tabPageEcology.ResumeLayout(false);
            NodeExchanges.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)tableViewIncomingFlows).EndInit();
            ((ISupportInitialize)tableViewOutgoingFlows).EndInit();
            ((ISupportInitialize)errorProvider).EndInit();
            ((ISupportInitialize)outgoingFlowsBindingSource).EndInit();
            ((ISupportInitialize)incomingFlowsBindingSource).EndInit();
            ((ISupportInitialize)diffuseSourcesBindingSource).EndInit();
            ((ISupportInitialize)pointSourcesBindingSource).EndInit();
            ((ISupportInitialize)pointSourceEmissionBindingSource).EndInit();
            ((ISupportInitialize)diffuseSourceEmissionBindingSource).EndInit();
            ((ISupportInitialize)bindingSourceDimensionalDataDefinitions).EndInit();
            ResumeLayout(false);
        }
    }
}
