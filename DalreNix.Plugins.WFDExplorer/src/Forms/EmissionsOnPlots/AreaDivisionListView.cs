/*
 * Shows a project's area divisions in an editable grid on the left and, for the focused division,
 * two read-only tables on the right: sub area–node relations, and the emissions of one subset
 * chosen in a combo box. Data supplies the division list, and WFDProject supplies the network, the
 * source emission types and the user-defined substances; each setter moves event handlers from the
 * old list to the new one. Focus changes and edits in the division list all go through
 * SelectedAreaDivisionChanged, which rebuilds the relation table, the subset combo box, the
 * caption and the import button. Rebuilding the combo box fires SelectedIndexChanged, which in
 * turn rebuilds the emissions table. The right-hand tables are bound to wrapper lists built fresh
 * on each refresh, so after changing a division's data the matching Update method has to be called
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using NetTopologySuite.Extensions.Networks;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.EmissionsOnPlots
{
    public partial class AreaDivisionListView : UserControl, IWFDProjectView
    {
        /// <summary>
        /// The division list shown in the left grid. Handlers stay attached only to the list
        /// currently held here.
        /// </summary>
        private IEventedList<AreaDivision> data;
        /// <summary>
        /// Set through the SourceEmissionTypes property, so its CollectionChanged handler follows
        /// whichever list the project supplies.
        /// </summary>
        private IEventedList<SourceEmissionType> sourceEmissionTypes;
        /// <summary>
        /// Set through UserDefinedSubstances. GetSubstances also reads it when it builds the
        /// substance list handed to every emission row.
        /// </summary>
        private IEventedList<Substance> userDefinedSubstances;
        /// <summary>
        /// Backing field of WFDProject. GetSubstances checks the property for null and then reads
        /// this field.
        /// </summary>
        private IWFDProject wfdProject;

        /// <summary>
        /// Designer container. The three BindingSources are created with it, so Dispose releases
        /// them through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.GroupBox areaDivisionGroupBox;
        private System.Windows.Forms.GroupBox selectedAreaDivisionGroupBox;
        private System.Windows.Forms.TabControl selectedAreaDivisionTabControl;
        private System.Windows.Forms.TabPage subAreaNodeRelationTabPage;
        private System.Windows.Forms.TabPage emissionsPerSubAreaTabPage;
        /// <summary>
        /// The editable left grid. Its focused row decides everything shown in the right-hand group
        /// box.
        /// </summary>
        private ObraZo.Controls.Swf.Table.TableView areaDivisionListTableView;
        /// <summary>
        /// Bound to the data list. The designer first sets its DataSource to the AreaDivision type,
        /// before any list is assigned.
        /// </summary>
        private System.Windows.Forms.BindingSource areaDivisionListBindingSource;
        /// <summary>
        /// Gets a new wrapper collection on every relation refresh and is set to null when no
        /// division is focused.
        /// </summary>
        private System.Windows.Forms.BindingSource subAreaNodeRelationBindingSource;
        private System.Windows.Forms.Panel emissionsPerSubAreaButtonPanel;
        private System.Windows.Forms.Label selectedSubSetLabel;
        private System.Windows.Forms.Button importSubSetButton;
        private System.Windows.Forms.Button deleteAllSubSetsButton;
        /// <summary>
        /// Holds the base subset followed by the division's own subsets. It is rebuilt as a whole
        /// rather than updated item by item.
        /// </summary>
        private System.Windows.Forms.ComboBox selectedSubSetComboBox;
        private System.Windows.Forms.Button deleteSelectedSubSetButton;
        /// <summary>
        /// Read-only table whose seven captions are assigned by column position in
        /// InitializeEmissionPerSubAreaTableViewAndButtons.
        /// </summary>
        private ObraZo.Controls.Swf.Table.TableView emissionsPerSubAreaTableView;
        /// <summary>
        /// Only the list held in this source's DataSource has
        /// RefreshDataEmissionsPerSubAreaTableView attached to its PropertyChanged.
        /// </summary>
        private System.Windows.Forms.BindingSource emissionsPerSubAreaBindingSource;
        private System.Windows.Forms.Panel subAreaNodeRelationButtonPanel;
        private System.Windows.Forms.Button deleteSubAreaNodeRelationsButton;
        private System.Windows.Forms.Button importSubAreaNodeRelationButton;
        /// <summary>
        /// Read-only table of relation rows. It shows rows only and offers no editing of relations.
        /// </summary>
        private ObraZo.Controls.Swf.Table.TableView subAreaNodeRelationTableView;

        /// <summary>
        /// InitializeComponent creates the controls and points the binding sources at their item
        /// types. It must run before the Initialize methods, which index columns and set captions
        /// on those controls.
        /// </summary>
        public AreaDivisionListView()
        {
            InitializeComponent();

            InitializeAreaDivisionListTableView();
            InitializeSubAreaNodeRelationsTableViewAndButtons();
            InitializeEmissionPerSubAreaTableViewAndButtons();

            // No project is set yet at this point, so Network is null and import starts disabled.
            UpdateImportSubAreaNodeRelationsButton();
        }

        /// <summary>
        /// Exposes the division list as object to fit the view interface. The setter swaps
        /// handlers, but the right-hand pane is refreshed only by later focus changes or list
        /// events.
        /// </summary>
        public object Data
        {
            get
            {
                return data;
            }
            set
            {
                // The view unhooks from the old list first, so it no longer reacts to a list it
                // does not show.
                if (data != null)
                {
                    data.CollectionChanged -= SelectedAreaDivisionChanged;
                    data.PropertyChanged -= SelectedAreaDivisionChanged;
                }

                // This explicit cast throws InvalidCastException for a non-null value of any other
                // type. Null passes through.
                data = (IEventedList<AreaDivision>) value;
                // With null the grid is emptied, and no handlers stay attached.
                if(data == null) 
                {
                    areaDivisionListBindingSource.DataSource = null;
                    return;
                }
                areaDivisionListBindingSource.DataSource = data;

                // Adding, removing or editing divisions refreshes the right-hand pane the same way
                // a focus change does.
                data.CollectionChanged += SelectedAreaDivisionChanged;
                data.PropertyChanged += SelectedAreaDivisionChanged;
            }
        }

        /// <summary>
        /// Always returns the same icon from the resources; assigned values are ignored.
        /// </summary>
        public Image Image
        {
            get
            {
                return Resources.puzzle__arrow;
            }
            set
            {
            }
        }

        public void EnsureVisible(object item) {}
        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Setting a project does not touch the left grid. Only the network, the two watched lists
        /// and the controls that depend on them change.
        /// </summary>
        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set
            {
                // The property setters move the collection handlers from the old project's lists
                // to the new ones.
                wfdProject = value;
                // A null project clears all three references, which also unhooks the handlers from
                // the previous project's lists.
                if(wfdProject != null)
                {
                    Network = wfdProject.WFDNetwork;
                    SourceEmissionTypes = wfdProject.SourceEmissionTypes;
                    UserDefinedSubstances = wfdProject.UserDefinedSubstances;
                }
                else
                {
                    Network = null;
                    SourceEmissionTypes = null;
                    UserDefinedSubstances= null;
                }

                // Runs after the lists are assigned, so the table and buttons reflect the new
                // project.
                UpdateEmissionsPerSubAreaTableViewAndButtons();
                UpdateImportSubAreaNodeRelationsButton();
            }
        }

        /// <summary>
        /// Taken from the project. The relation import needs it both to enable its button and
        /// inside the click handler.
        /// </summary>
        private IWFDNetwork Network { get; set; }

        /// <summary>
        /// Only CollectionChanged is watched here, so renaming an emission type does not rebuild
        /// the emissions table.
        /// </summary>
        private IEventedList<SourceEmissionType> SourceEmissionTypes
        {
            get
            {
                return sourceEmissionTypes;
            }
            set
            {
                if (sourceEmissionTypes != null)
                {
                    sourceEmissionTypes.CollectionChanged -= SourceEmissionTypesCollectionChanged;
                }

                sourceEmissionTypes = value;

                if (sourceEmissionTypes != null)
                {
                    sourceEmissionTypes.CollectionChanged += SourceEmissionTypesCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Both events are watched because a substance being removed or renamed each changes what
        /// the emission rows show.
        /// </summary>
        private IEventedList<Substance> UserDefinedSubstances
        {
            get
            {
                return userDefinedSubstances;
            }
            set
            {
                if (userDefinedSubstances != null)
                {
                    userDefinedSubstances.CollectionChanged -= UserDefinedSubstancesCollectionChanged;
                    userDefinedSubstances.PropertyChanged -= UserDefinedSubstancesPropertyChanged;
                }

                userDefinedSubstances = value;

                if (userDefinedSubstances != null)
                {
                    userDefinedSubstances.CollectionChanged += UserDefinedSubstancesCollectionChanged;
                    userDefinedSubstances.PropertyChanged += UserDefinedSubstancesPropertyChanged;
                }
            }
        }

        private AreaDivision SelectedAreaDivision
        {
            get
            {
                // Uses the focused row, not the multi-row selection. This is null when nothing is
                // focused, for example on the new-row line.
                return areaDivisionListTableView.CurrentFocusedRowObject as AreaDivision;
            }
        }

        private SubSet SelectedSubSet
        {
            get
            {
                // Null when the combo box has no data source or no selection.
                return selectedSubSetComboBox.SelectedItem as SubSet;
            }
        }

        /// <summary>
        /// The designer turns AutoGenerateColumns off for this grid, so only the two columns added
        /// here, Name and Description, are shown.
        /// </summary>
        private void InitializeAreaDivisionListTableView()
        {
            areaDivisionListTableView.Data = areaDivisionListBindingSource;
            areaDivisionListTableView.AddColumn("Name", Resources.AreaDivisionsTableControl_InitializeAreaDivisionListTableView_Id);
            areaDivisionListTableView.AddColumn("Description", Resources.AreaDivisionsTableControl_InitializeAreaDivisionListTableView_Description);
            areaDivisionListTableView.BestFitColumns(false);
        }

        private void InitializeSubAreaNodeRelationsTableViewAndButtons()
        {
            subAreaNodeRelationTableView.Data = subAreaNodeRelationBindingSource;
            // The columns are generated from the wrapper's properties (AutoGenerateColumns), so
            // these captions assume the order sub area, node, fraction. Changing the wrapper's
            // property order mislabels the columns.
            subAreaNodeRelationTableView.Columns[0].Caption = Resources.AreaDivisionListView_InitializeSubAreaNodeRelationsTableView_Sub_area_id;
            subAreaNodeRelationTableView.Columns[1].Caption = Resources.AreaDivisionListView_InitializeSubAreaNodeRelationsTableView_Node_id;
            subAreaNodeRelationTableView.Columns[2].Caption = Resources.AreaDivisionListView_InitializeSubAreaNodeRelationsTableView_Fraction;
            subAreaNodeRelationTableView.BestFitColumns(false);

            // Both stay disabled until a division with relations is selected.
            deleteSubAreaNodeRelationsButton.Enabled = false;
            importSubSetButton.Enabled = false;
        }

        /// <summary>
        /// Both members are "Name", so each SubSet is displayed by its Name. The code still reads
        /// the chosen subset through SelectedItem, not SelectedValue.
        /// </summary>
        private void InitializeEmissionPerSubAreaComboBox()
        {
            selectedSubSetComboBox.DisplayMember = "Name";
            selectedSubSetComboBox.ValueMember = "Name";
        }

        /// <summary>
        /// As with the relation table, the seven captions rely on the column order produced from
        /// SubAreaSourceWrapper. Reordering its properties shifts every caption.
        /// </summary>
        private void InitializeEmissionPerSubAreaTableViewAndButtons()
        {
            emissionsPerSubAreaTableView.Data = emissionsPerSubAreaBindingSource;
            emissionsPerSubAreaTableView.Columns[0].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Sub_area_id;
            emissionsPerSubAreaTableView.Columns[1].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Emission_type;
            emissionsPerSubAreaTableView.Columns[2].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Emission_substance;
            emissionsPerSubAreaTableView.Columns[3].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Emission_value;
            emissionsPerSubAreaTableView.Columns[4].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Removal_efficiency;
            emissionsPerSubAreaTableView.Columns[5].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Year;
            emissionsPerSubAreaTableView.Columns[6].Caption = Resources.AreaDivisionListView_InitializeEmissionPerSubAreaTableView_Period;
            // Column 4 holds the removal efficiency and is shown in general numeric format.
            emissionsPerSubAreaTableView.Columns[4].DisplayFormat = "G";
            emissionsPerSubAreaTableView.BestFitColumns(false);

            // Both stay disabled until a subset with rows is selected.
            deleteSelectedSubSetButton.Enabled = false;
            deleteAllSubSetsButton.Enabled = false;
        }

        /// <summary>
        /// Shared by FocusedRowChanged and by the data list's CollectionChanged and
        /// PropertyChanged. Sender and arguments are ignored, and each step reads the focused row
        /// again.
        /// </summary>
        private void SelectedAreaDivisionChanged(object sender, EventArgs e)
        {
            UpdateSubAreaNodeRelationTableViewAndButtons();
            // Rebuilding the combo box also rebuilds the emissions table through
            // SelectedIndexChanged, so no separate call is needed here.
            UpdateEmissionsPerSubAreaComboBox();
            UpdateSelectedAreaDivisionGroupBox();
            UpdateImportSubAreaNodeRelationsButton();
        }

        /// <summary>
        /// Raised by user selection and also when UpdateEmissionsPerSubAreaComboBox clears and
        /// rebinds the data source.
        /// </summary>
        private void SelectedSubSetComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEmissionsPerSubAreaTableViewAndButtons();
        }

        /// <summary>
        /// Only removals rebuild the table, so rows stop showing emission types that no longer
        /// exist. Additions change no existing row.
        /// </summary>
        private void SourceEmissionTypesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            // The collection event arguments are passed on as plain EventArgs. The refresh method
            // uses neither sender nor arguments.
            RefreshDataEmissionsPerSubAreaTableView(sender, e);
        }

        /// <summary>
        /// Only removals rebuild the table; added substances are ignored here.
        /// </summary>
        private void UserDefinedSubstancesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            RefreshDataEmissionsPerSubAreaTableView(sender, e);
        }

        private void UserDefinedSubstancesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a rename changes what the table shows for a substance.
            if (e.PropertyName != "Name")
            {
                return;
            }

            // The rebuild calls GetSubstances again, so every row receives a list that carries the
            // new name.
            RefreshDataEmissionsPerSubAreaTableView(sender, e);
        }

        /// <summary>
        /// Clears everything that depends on the division's sub areas, but leaves the division
        /// itself in the list.
        /// </summary>
        private void DeleteSubAreaNodeRelationsButtonClick(object sender, EventArgs e)
        {
            var areaDivision = SelectedAreaDivision;
            if (areaDivision == null)
            {
                return;
            }

            // Confirmation is asked only when emission data would be lost. A division with sub
            // areas but no emissions is cleared without asking.
            if (areaDivision.SubSets.Count() != 0 || 
                areaDivision.BaseSubSet.SubAreaSources.Count() != 0)
            {          
                if (MessageBox.Show(Resources.AreaDivisionListView_DeleteSubAreaNodeRelationsButtonClick_Confirm, "Confirm",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return;
                }               
            }

            // Sub areas, subsets and base-subset sources are cleared together because emission
            // rows refer to sub areas (SubArea.Name). Clearing only the sub areas would leave
            // sources that point at removed sub areas.
            areaDivision.SubAreas.Clear();
            areaDivision.SubSets.Clear();
            areaDivision.BaseSubSet.SubAreaSources.Clear();

            // With no sub areas left, the relation table is empty and both relation-dependent
            // buttons end up disabled. The combo box then holds only the emptied base subset.
            UpdateSubAreaNodeRelationTableViewAndButtons();
            UpdateEmissionsPerSubAreaComboBox();
        }

        /// <summary>
        /// Unlike deleting relations, this asks for no confirmation. The sub area–node relations
        /// are not touched.
        /// </summary>
        private void DeleteAllSubSetsButtonClick(object sender, EventArgs e)
        {
            var areaDivision = SelectedAreaDivision;
            if (areaDivision == null)
            {
                return;
            }

            // Besides removing every extra subset, this also empties the base subset, which stays
            // in the combo box with no rows.
            areaDivision.SubSets.Clear();
            areaDivision.BaseSubSet.SubAreaSources.Clear();

            // Rebuilding the combo box selects the base subset again, which rebuilds the emissions
            // table and its buttons.
            UpdateEmissionsPerSubAreaComboBox();
        }

        /// <summary>
        /// The selected subset comes from the combo box, which UpdateEmissionsPerSubAreaComboBox
        /// fills only while a division is focused.
        /// </summary>
        private void DeleteSelectedSubSetButtonClick(object sender, EventArgs e)
        {
            var subSet = SelectedSubSet;
            if (subSet == null)
            {
                return;
            }

            var areaDivision = SelectedAreaDivision;
            // The base subset is never removed from the division. Deleting it only empties its
            // sources, so the combo box keeps its entries and just the table is refreshed.
            if (subSet == areaDivision.BaseSubSet)
            {
                SelectedAreaDivision.BaseSubSet.SubAreaSources.Clear();

                UpdateEmissionsPerSubAreaTableViewAndButtons();

                return;
            }

            // Only the division's list changes here. The combo box's own list is a copy, so it is
            // rebuilt next.
            SelectedAreaDivision.SubSets.Remove(subSet);

            // Read before the combo box is rebuilt, because rebuilding sets DataSource to null and
            // loses the selection.
            var index = selectedSubSetComboBox.SelectedIndex;
            UpdateEmissionsPerSubAreaComboBox();
            // The base subset sits at index 0 and never reaches this line, so index is at least 1.
            // If the removed subset was last, the rebuilt list has exactly index items and the
            // previous one is selected. Example: base plus two subsets, remove index 2, the list
            // now has 2 items, so index 1 is selected. Otherwise the same index now shows the next
            // subset.
            selectedSubSetComboBox.SelectedIndex = selectedSubSetComboBox.Items.Count == index ? index - 1 : index;
        }

        /// <summary>
        /// The caption is the resource format string filled with the focused division's name, or
        /// with an empty string when none is focused.
        /// </summary>
        private void UpdateSelectedAreaDivisionGroupBox()
        {
            var selectedAreaDivision = SelectedAreaDivision;
            selectedAreaDivisionGroupBox.Text = string.Format(Resources.AreaDivisionListView_UpdateDataForSelectedAreaDivision_Area_division___0_,
                                                              selectedAreaDivision != null ? selectedAreaDivision.Name : "");
        }

        private void UpdateSubAreaNodeRelationTableViewAndButtons()
        {
            var selectedAreaDivision = SelectedAreaDivision;
            // Both buttons start disabled and are enabled only when the selected division has at
            // least one relation row.
            deleteSubAreaNodeRelationsButton.Enabled = false;
            importSubSetButton.Enabled = false;

            if (selectedAreaDivision == null)
            {
                subAreaNodeRelationBindingSource.DataSource = null;
            }
            else
            {
                // A new collection is built on every call, so changes made to the division later
                // show up only after this method runs again.
                var subAreaNodeRelationWrappers = GetSubAreaNodeRelationWrappers(selectedAreaDivision);

                subAreaNodeRelationBindingSource.DataSource = subAreaNodeRelationWrappers;

                if (subAreaNodeRelationWrappers.Any())
                {
                    deleteSubAreaNodeRelationsButton.Enabled = true;
                    importSubSetButton.Enabled = true;
                }
            }

            subAreaNodeRelationTableView.BestFitColumns(false);
        }

        /// <summary>
        /// Called after any change to a division's subsets, because the combo box list is a copy
        /// and does not follow the division.
        /// </summary>
        private void UpdateEmissionsPerSubAreaComboBox()
        {
            // Clearing DataSource first resets the selection. Rebinding then raises
            // SelectedIndexChanged, which rebuilds the emissions table and its buttons for the new
            // current item.
            selectedSubSetComboBox.DataSource = null;

            var areaDivision = SelectedAreaDivision;
            if (areaDivision == null)
            {
                selectedSubSetComboBox.DataSource = null;
                return;
            }

            // The base subset always comes first (index 0), followed by the division's own subsets
            // in their order. Delete-selected and the enable rule for delete-all depend on this.
            var subsets = new EventedList<SubSet> {areaDivision.BaseSubSet};
            subsets.AddRange(areaDivision.SubSets);
            
            selectedSubSetComboBox.DataSource = subsets;

            // Both members are set again after every rebinding, because this method first sets
            // DataSource to null.
            InitializeEmissionPerSubAreaComboBox();
        }

        /// <summary>
        /// Handles both cases: with no subset it leaves the table empty and both delete buttons
        /// disabled.
        /// </summary>
        private void UpdateEmissionsPerSubAreaTableViewAndButtons()
        {
            // Read before the data source is cleared, because the new rows are built from this
            // subset.
            var selectedSubSet = SelectedSubSet;

            // The previous wrapper list must be unhooked before it is replaced. Otherwise every
            // list ever shown keeps triggering refreshes, and the handlers pile up.
            var notifyPropertyChanged = emissionsPerSubAreaBindingSource.DataSource as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= RefreshDataEmissionsPerSubAreaTableView;
            }

            // Cleared before rebuilding, so when no subset is selected the table is left empty.
            emissionsPerSubAreaBindingSource.DataSource = null;
            deleteSelectedSubSetButton.Enabled = false;
            deleteAllSubSetsButton.Enabled = false;

            if (selectedSubSet != null)
            {
                // The wrappers get the substances as they are at this moment. Later removals or
                // renames trigger RefreshDataEmissionsPerSubAreaTableView.
                var subAreaSourceWrappers = GetSubAreaSourceWrappers(selectedSubSet);
                emissionsPerSubAreaBindingSource.DataSource = subAreaSourceWrappers;

                if (emissionsPerSubAreaBindingSource.DataSource != null)
                {
                    ((INotifyPropertyChanged) emissionsPerSubAreaBindingSource.DataSource).PropertyChanged +=
                        RefreshDataEmissionsPerSubAreaTableView;
                }

                if (subAreaSourceWrappers.Any())
                {
                    deleteSelectedSubSetButton.Enabled = true;
                }

                var temp = SelectedAreaDivision;
                // Delete-all is enabled when the selected subset has rows. It is also enabled when
                // the base subset is selected while other subsets exist, even if the base itself
                // is empty.
                if (subAreaSourceWrappers.Any() || (selectedSubSet == temp.BaseSubSet && temp.SubSets.Count > 0))
                {
                    deleteAllSubSetsButton.Enabled = true;
                }
            }

            emissionsPerSubAreaTableView.BestFitColumns(false);
        }

        /// <summary>
        /// Called from the constructor, from the WFDProject setter and on every focus change,
        /// because either condition can change in any of those places.
        /// </summary>
        private void UpdateImportSubAreaNodeRelationsButton()
        {
            // Relations can only be imported when there is both a network and a division to put
            // them in.
            importSubAreaNodeRelationButton.Enabled = (Network != null && SelectedAreaDivision != null);
        }

        /// <summary>
        /// Rebuilds the wrapper list from the selected subset so each row gets the current
        /// substance list. The handler is moved from the old list to the new one, so at most one
        /// list drives this method.
        /// </summary>
        private void RefreshDataEmissionsPerSubAreaTableView(object sender, EventArgs e)
        {
            // With no subset selected nothing is rebuilt, and any handler on the current data
            // source stays where it is.
            if (SelectedSubSet == null)
            {
                return;
            }

            if (emissionsPerSubAreaBindingSource.DataSource != null)
            {
                ((INotifyPropertyChanged) emissionsPerSubAreaBindingSource.DataSource).PropertyChanged
                    -= RefreshDataEmissionsPerSubAreaTableView;
            }

            // Rebuilding the rows gives every row a fresh substance list, so removed or renamed
            // substances and removed emission types are reflected.
            var subAreaSourceWrappers = GetSubAreaSourceWrappers(SelectedSubSet);

            emissionsPerSubAreaBindingSource.DataSource = subAreaSourceWrappers;
    
            if (emissionsPerSubAreaBindingSource.DataSource != null)
            {
                ((INotifyPropertyChanged) emissionsPerSubAreaBindingSource.DataSource).PropertyChanged
                    += RefreshDataEmissionsPerSubAreaTableView;
            }

            emissionsPerSubAreaTableView.BestFitColumns(false);            
        }

        /// <summary>
        /// The result is an EventedList, and callers cast it to INotifyPropertyChanged to react to
        /// changes made in its rows.
        /// </summary>
        private IEventedList<SubAreaSourceWrapper> GetSubAreaSourceWrappers(SubSet subSet)
        {
            // Sources whose Emissions is null are skipped. Each emission of the remaining sources
            // becomes one row. Example: two sources with 3 and 1 emissions give 4 rows.
            var subAreaSources = subSet.SubAreaSources.Where(sas => sas.Emissions != null);

            // GetSubstances runs once per emission, so each row receives its own list built at the
            // time of the rebuild.
            return new EventedList<SubAreaSourceWrapper>(subAreaSources.SelectMany(sas =>
                                        sas.Emissions.Select(e =>
                                             new SubAreaSourceWrapper(e, GetSubstances())
                                             {
                                                 SubAreaId = sas.SubArea.Name,
                                                 SourceEmissionType = sas.SourceEmissionType
                                             })));            
        }

        /// <summary>
        /// Without a project an empty list is returned, so this can be called before WFDProject is
        /// set.
        /// </summary>
        private List<ISubstance> GetSubstances()
        {
            // Without a project no substances are offered, and the rows get an empty list.
            if (WFDProject==null) 
                return new List<ISubstance>();
            // Knowledge-base substances come first, then the project's user-defined substances.
            return wfdProject.KnowledgeBaseModel.
                GetAllSubstances(true).
                Concat(userDefinedSubstances.OfType<ISubstance>()).
                ToList();
        }

        /// <summary>
        /// Replaces all of the division's sub areas, subsets and base-subset sources with the
        /// contents of one CSV file.
        /// </summary>
        private void ImportSubAreaNodeRelationButtonClick(object sender, EventArgs e)
        {
            var network = Network;
            var selectedAreaDivision = SelectedAreaDivision;
            if (network == null || selectedAreaDivision == null)
            {
                return;
            }

            // The same rule as for deleting applies: confirm only if subsets or base-subset
            // sources exist, since the import replaces all of them.
            if (selectedAreaDivision.SubSets.Count() != 0 || 
                selectedAreaDivision.BaseSubSet.SubAreaSources.Count() != 0)
            {
                if (MessageBox.Show(Resources.AreaDivisionListView_ImportSubAreaNodeRelationButtonClick_Confirm,
                                    "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return;
                }
            }

            // The dialog accepts CSV files only and does not restore the working directory after
            // closing.
            var openFileDialog = new OpenFileDialog
                                     {
                                         Title = Resources.AreaDivisionListView_ImportButtonClicked_Find_and_select_the_file_to_import,
                                         Filter = "Comma separated files (*.csv)|*.csv",
                                         FilterIndex = 1,
                                         RestoreDirectory = false
                                     };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            
            // Existing data is cleared only after a file was chosen. Cancelling the dialog or the
            // confirmation leaves the division untouched.
            selectedAreaDivision.SubAreas.Clear();
            selectedAreaDivision.SubSets.Clear();
            selectedAreaDivision.BaseSubSet.SubAreaSources.Clear();

            // ImportData receives the file name, the file type, a delegate that does the actual
            // import, and a message resource. The delegate captures the local division and
            // network, so the import targets the division that was focused when the click
            // happened.
            AreaDivisionImporter.ImportData(openFileDialog.FileName, ImporterHelper.FileType.CsvFile,
                                            delegate
                                                {
                                                    AreaDivisionImporter.ImportSubAreaNodeRelations(
                                                        openFileDialog.FileName, selectedAreaDivision, network);
                                                },
                                            Resources.
                                                AreaDivisionListView_ImportSubAreaNodeRelationButtonClicked_Imported_relations);
            
            // Both right-hand parts are rebuilt because the import replaced the sub areas, and the
            // now-empty subsets along with them.
            UpdateSubAreaNodeRelationTableViewAndButtons();
            UpdateEmissionsPerSubAreaComboBox();
        }

        /// <summary>
        /// Adds emissions to the focused division without clearing the existing subsets and without
        /// asking for confirmation.
        /// </summary>
        private void ImportSubSetButtonClick(object sender, EventArgs e)
        {
            var selectedAreaDivision = SelectedAreaDivision;
            if (selectedAreaDivision == null)
            {
                return;
            }

            // Emissions are imported against existing sub areas, so the import needs sub area–node
            // relations. The button is also disabled while there are none.
            if (!GetSubAreaNodeRelationWrappers(selectedAreaDivision).Any())
            {
                return;
            }

            var openFileDialog = new OpenFileDialog
                                 {
                                     Title = Resources.AreaDivisionListView_ImportButtonClicked_Find_and_select_the_file_to_import,
                                     Filter = "Comma separated files (*.csv)|*.csv",
                                     FilterIndex = 1,
                                     RestoreDirectory = false
                                 };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            
            AreaDivisionImporter.ImportData(openFileDialog.FileName, ImporterHelper.FileType.CsvFile,
                                            delegate
                                            {
                                                // The whole project is passed, unlike the relation
                                                // import, which receives only the network.
                                                AreaDivisionImporter.ImportEmissionsPerSubArea(
                                                    openFileDialog.FileName, selectedAreaDivision, wfdProject);
                                            },
                                            Resources.
                                                AreaDivisionListView_ImportEmissionsPerSubAreaButtonClicked_Imported_emissions);

            // The import can add subsets, so the combo box is rebuilt from the division.
            UpdateEmissionsPerSubAreaComboBox();
        }

        /// <summary>
        /// Builds one row per sub area–node relation, so a sub area linked to two nodes appears
        /// twice with the same SubAreaId. A null SubAreas gives an empty result.
        /// </summary>
        private static IEnumerable<SubAreaNodeRelationWrapper> GetSubAreaNodeRelationWrappers(AreaDivision areaDivision)
        {
            // A concrete collection is returned, so callers can enumerate the result more than
            // once.
            var subAreaNodeRelationWrappers = new Collection<SubAreaNodeRelationWrapper>();
            if (areaDivision.SubAreas == null)
            {
                return subAreaNodeRelationWrappers;
            }
        
            foreach (var subArea in areaDivision.SubAreas)
            {
                var subAreaNodeRelations = subArea.SubAreaNodeRelations;

                foreach (var subAreaNodeRelation in subAreaNodeRelations)
                {
                    var wrapper = new SubAreaNodeRelationWrapper
                                      {
                                          SubAreaId = subArea.Name,
                                          NodeId = subAreaNodeRelation.Node.Name,
                                          Fraction = subAreaNodeRelation.Fraction
                                      };
                    subAreaNodeRelationWrappers.Add(wrapper);
                }
            }
            
            return subAreaNodeRelationWrappers;
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// The designer container is disposed only on an explicit dispose, not when called from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup that creates and nests the controls with layout suspended and
        /// applies the resource settings. It also wires the events the view relies on:
        /// FocusedRowChanged of the left grid to SelectedAreaDivisionChanged, each button's Click
        /// to its handler, and the combo box's SelectedIndexChanged. In the designer setup, the
        /// left grid allows adding and deleting rows, the two right tables are read-only with
        /// generated columns, and the combo box is a drop-down list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaDivisionListView));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.areaDivisionGroupBox = new System.Windows.Forms.GroupBox();
            this.areaDivisionListTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.selectedAreaDivisionGroupBox = new System.Windows.Forms.GroupBox();
            this.selectedAreaDivisionTabControl = new System.Windows.Forms.TabControl();
            this.subAreaNodeRelationTabPage = new System.Windows.Forms.TabPage();
            this.subAreaNodeRelationButtonPanel = new System.Windows.Forms.Panel();
            this.deleteSubAreaNodeRelationsButton = new System.Windows.Forms.Button();
            this.importSubAreaNodeRelationButton = new System.Windows.Forms.Button();
            this.subAreaNodeRelationTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.emissionsPerSubAreaTabPage = new System.Windows.Forms.TabPage();
            this.emissionsPerSubAreaButtonPanel = new System.Windows.Forms.Panel();
            this.selectedSubSetLabel = new System.Windows.Forms.Label();
            this.importSubSetButton = new System.Windows.Forms.Button();
            this.deleteAllSubSetsButton = new System.Windows.Forms.Button();
            this.selectedSubSetComboBox = new System.Windows.Forms.ComboBox();
            this.deleteSelectedSubSetButton = new System.Windows.Forms.Button();
            this.emissionsPerSubAreaTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.subAreaNodeRelationBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.areaDivisionListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.emissionsPerSubAreaBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.areaDivisionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.areaDivisionListTableView)).BeginInit();
            this.selectedAreaDivisionGroupBox.SuspendLayout();
            this.selectedAreaDivisionTabControl.SuspendLayout();
            this.subAreaNodeRelationTabPage.SuspendLayout();
            this.subAreaNodeRelationButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.subAreaNodeRelationTableView)).BeginInit();
            this.emissionsPerSubAreaTabPage.SuspendLayout();
            this.emissionsPerSubAreaButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.emissionsPerSubAreaTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.subAreaNodeRelationBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.areaDivisionListBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emissionsPerSubAreaBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.areaDivisionGroupBox);
            resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.selectedAreaDivisionGroupBox);
            resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
            // 
            // areaDivisionGroupBox
            // 
            this.areaDivisionGroupBox.Controls.Add(this.areaDivisionListTableView);
            resources.ApplyResources(this.areaDivisionGroupBox, "areaDivisionGroupBox");
            this.areaDivisionGroupBox.Name = "areaDivisionGroupBox";
            this.areaDivisionGroupBox.TabStop = false;
            // 
            // areaDivisionListTableView
            // 
            this.areaDivisionListTableView.AllowAddNewRow = true;
            this.areaDivisionListTableView.AllowDeleteRow = true;
            this.areaDivisionListTableView.AutoGenerateColumns = false;
            this.areaDivisionListTableView.ColumnAutoWidth = true;
            this.areaDivisionListTableView.DisplayCellFilter = null;
            resources.ApplyResources(this.areaDivisionListTableView, "areaDivisionListTableView");
            this.areaDivisionListTableView.HeaderHeigth = -1;
            this.areaDivisionListTableView.InputValidator = null;
            this.areaDivisionListTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.areaDivisionListTableView.InvalidCellFilter = null;
            this.areaDivisionListTableView.MultipleCellEdit = true;
            this.areaDivisionListTableView.MultiSelect = true;
            this.areaDivisionListTableView.Name = "areaDivisionListTableView";
            this.areaDivisionListTableView.ReadOnly = false;
            this.areaDivisionListTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.areaDivisionListTableView.ReadOnlyCellFilter = null;
            this.areaDivisionListTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.areaDivisionListTableView.RowSelect = false;
            this.areaDivisionListTableView.RowValidator = null;
            this.areaDivisionListTableView.EditButtons = true;
            this.areaDivisionListTableView.ShowRowNumbers = false;
            this.areaDivisionListTableView.UseCenteredHeaderText = false;
            this.areaDivisionListTableView.FocusedRowChanged += new System.EventHandler(this.SelectedAreaDivisionChanged);
            // 
            // selectedAreaDivisionGroupBox
            // 
            this.selectedAreaDivisionGroupBox.Controls.Add(this.selectedAreaDivisionTabControl);
            resources.ApplyResources(this.selectedAreaDivisionGroupBox, "selectedAreaDivisionGroupBox");
            this.selectedAreaDivisionGroupBox.Name = "selectedAreaDivisionGroupBox";
            this.selectedAreaDivisionGroupBox.TabStop = false;
            // 
            // selectedAreaDivisionTabControl
            // 
            this.selectedAreaDivisionTabControl.Controls.Add(this.subAreaNodeRelationTabPage);
            this.selectedAreaDivisionTabControl.Controls.Add(this.emissionsPerSubAreaTabPage);
            resources.ApplyResources(this.selectedAreaDivisionTabControl, "selectedAreaDivisionTabControl");
            this.selectedAreaDivisionTabControl.Name = "selectedAreaDivisionTabControl";
            this.selectedAreaDivisionTabControl.SelectedIndex = 0;
            // 
            // subAreaNodeRelationTabPage
            // 
            resources.ApplyResources(this.subAreaNodeRelationTabPage, "subAreaNodeRelationTabPage");
            this.subAreaNodeRelationTabPage.Controls.Add(this.subAreaNodeRelationButtonPanel);
            this.subAreaNodeRelationTabPage.Controls.Add(this.subAreaNodeRelationTableView);
            this.subAreaNodeRelationTabPage.Name = "subAreaNodeRelationTabPage";
            this.subAreaNodeRelationTabPage.UseVisualStyleBackColor = true;
            // 
            // subAreaNodeRelationButtonPanel
            // 
            this.subAreaNodeRelationButtonPanel.Controls.Add(this.deleteSubAreaNodeRelationsButton);
            this.subAreaNodeRelationButtonPanel.Controls.Add(this.importSubAreaNodeRelationButton);
            resources.ApplyResources(this.subAreaNodeRelationButtonPanel, "subAreaNodeRelationButtonPanel");
            this.subAreaNodeRelationButtonPanel.Name = "subAreaNodeRelationButtonPanel";
            // 
            // deleteSubAreaNodeRelationsButton
            // 
            resources.ApplyResources(this.deleteSubAreaNodeRelationsButton, "deleteSubAreaNodeRelationsButton");
            this.deleteSubAreaNodeRelationsButton.Name = "deleteSubAreaNodeRelationsButton";
            this.deleteSubAreaNodeRelationsButton.UseVisualStyleBackColor = true;
            this.deleteSubAreaNodeRelationsButton.Click += new System.EventHandler(this.DeleteSubAreaNodeRelationsButtonClick);
            // 
            // importSubAreaNodeRelationButton
            // 
            resources.ApplyResources(this.importSubAreaNodeRelationButton, "importSubAreaNodeRelationButton");
            this.importSubAreaNodeRelationButton.Name = "importSubAreaNodeRelationButton";
            this.importSubAreaNodeRelationButton.UseVisualStyleBackColor = true;
            this.importSubAreaNodeRelationButton.Click += new System.EventHandler(this.ImportSubAreaNodeRelationButtonClick);
            // 
            // subAreaNodeRelationTableView
            // 
            this.subAreaNodeRelationTableView.AllowAddNewRow = false;
            this.subAreaNodeRelationTableView.AllowColumnSorting = true;
            this.subAreaNodeRelationTableView.AllowDeleteRow = false;
            resources.ApplyResources(this.subAreaNodeRelationTableView, "subAreaNodeRelationTableView");
            this.subAreaNodeRelationTableView.AutoGenerateColumns = true;
            this.subAreaNodeRelationTableView.ColumnAutoWidth = false;
            this.subAreaNodeRelationTableView.DisplayCellFilter = null;
            this.subAreaNodeRelationTableView.HeaderHeigth = -1;
            this.subAreaNodeRelationTableView.InputValidator = null;
            this.subAreaNodeRelationTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.subAreaNodeRelationTableView.InvalidCellFilter = null;
            this.subAreaNodeRelationTableView.MultipleCellEdit = true;
            this.subAreaNodeRelationTableView.MultiSelect = true;
            this.subAreaNodeRelationTableView.Name = "subAreaNodeRelationTableView";
            this.subAreaNodeRelationTableView.ReadOnly = true;
            this.subAreaNodeRelationTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.subAreaNodeRelationTableView.ReadOnlyCellFilter = null;
            this.subAreaNodeRelationTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.subAreaNodeRelationTableView.RowHeight = -1;
            this.subAreaNodeRelationTableView.RowSelect = false;
            this.subAreaNodeRelationTableView.RowValidator = null;
            this.subAreaNodeRelationTableView.EditButtons = true;
            this.subAreaNodeRelationTableView.ShowRowNumbers = false;
            this.subAreaNodeRelationTableView.UseCenteredHeaderText = false;
            // 
            // emissionsPerSubAreaTabPage
            // 
            resources.ApplyResources(this.emissionsPerSubAreaTabPage, "emissionsPerSubAreaTabPage");
            this.emissionsPerSubAreaTabPage.Controls.Add(this.emissionsPerSubAreaButtonPanel);
            this.emissionsPerSubAreaTabPage.Controls.Add(this.emissionsPerSubAreaTableView);
            this.emissionsPerSubAreaTabPage.Name = "emissionsPerSubAreaTabPage";
            this.emissionsPerSubAreaTabPage.UseVisualStyleBackColor = true;
            // 
            // emissionsPerSubAreaButtonPanel
            // 
            this.emissionsPerSubAreaButtonPanel.Controls.Add(this.selectedSubSetLabel);
            this.emissionsPerSubAreaButtonPanel.Controls.Add(this.importSubSetButton);
            this.emissionsPerSubAreaButtonPanel.Controls.Add(this.deleteAllSubSetsButton);
            this.emissionsPerSubAreaButtonPanel.Controls.Add(this.selectedSubSetComboBox);
            this.emissionsPerSubAreaButtonPanel.Controls.Add(this.deleteSelectedSubSetButton);
            resources.ApplyResources(this.emissionsPerSubAreaButtonPanel, "emissionsPerSubAreaButtonPanel");
            this.emissionsPerSubAreaButtonPanel.Name = "emissionsPerSubAreaButtonPanel";
            // 
            // selectedSubSetLabel
            // 
            resources.ApplyResources(this.selectedSubSetLabel, "selectedSubSetLabel");
            this.selectedSubSetLabel.Name = "selectedSubSetLabel";
            // 
            // importSubSetButton
            // 
            resources.ApplyResources(this.importSubSetButton, "importSubSetButton");
            this.importSubSetButton.Name = "importSubSetButton";
            this.importSubSetButton.UseVisualStyleBackColor = true;
            this.importSubSetButton.Click += new System.EventHandler(this.ImportSubSetButtonClick);
            // 
            // deleteAllSubSetsButton
            // 
            resources.ApplyResources(this.deleteAllSubSetsButton, "deleteAllSubSetsButton");
            this.deleteAllSubSetsButton.Name = "deleteAllSubSetsButton";
            this.deleteAllSubSetsButton.UseVisualStyleBackColor = true;
            this.deleteAllSubSetsButton.Click += new System.EventHandler(this.DeleteAllSubSetsButtonClick);
            // 
            // selectedSubSetComboBox
            // 
            this.selectedSubSetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectedSubSetComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.selectedSubSetComboBox, "selectedSubSetComboBox");
            this.selectedSubSetComboBox.Name = "selectedSubSetComboBox";
            this.selectedSubSetComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectedSubSetComboBoxSelectedIndexChanged);
            // 
            // deleteSelectedSubSetButton
            // 
            resources.ApplyResources(this.deleteSelectedSubSetButton, "deleteSelectedSubSetButton");
            this.deleteSelectedSubSetButton.Name = "deleteSelectedSubSetButton";
            this.deleteSelectedSubSetButton.UseVisualStyleBackColor = true;
            this.deleteSelectedSubSetButton.Click += new System.EventHandler(this.DeleteSelectedSubSetButtonClick);
            // 
            // emissionsPerSubAreaTableView
            // 
            this.emissionsPerSubAreaTableView.AllowAddNewRow = false;
            this.emissionsPerSubAreaTableView.AllowColumnSorting = true;
            this.emissionsPerSubAreaTableView.AllowDeleteRow = false;
            resources.ApplyResources(this.emissionsPerSubAreaTableView, "emissionsPerSubAreaTableView");
            this.emissionsPerSubAreaTableView.AutoGenerateColumns = true;
            this.emissionsPerSubAreaTableView.ColumnAutoWidth = false;
            this.emissionsPerSubAreaTableView.DisplayCellFilter = null;
            this.emissionsPerSubAreaTableView.HeaderHeigth = -1;
            this.emissionsPerSubAreaTableView.InputValidator = null;
            this.emissionsPerSubAreaTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.emissionsPerSubAreaTableView.InvalidCellFilter = null;
            this.emissionsPerSubAreaTableView.MultipleCellEdit = true;
            this.emissionsPerSubAreaTableView.MultiSelect = true;
            this.emissionsPerSubAreaTableView.Name = "emissionsPerSubAreaTableView";
            this.emissionsPerSubAreaTableView.ReadOnly = true;
            this.emissionsPerSubAreaTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.emissionsPerSubAreaTableView.ReadOnlyCellFilter = null;
            this.emissionsPerSubAreaTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.emissionsPerSubAreaTableView.RowHeight = -1;
            this.emissionsPerSubAreaTableView.RowSelect = false;
            this.emissionsPerSubAreaTableView.RowValidator = null;
            this.emissionsPerSubAreaTableView.EditButtons = true;
            this.emissionsPerSubAreaTableView.ShowRowNumbers = false;
            this.emissionsPerSubAreaTableView.UseCenteredHeaderText = false;
            // 
            // subAreaNodeRelationBindingSource
            // 
            this.subAreaNodeRelationBindingSource.AllowNew = false;
            this.subAreaNodeRelationBindingSource.DataSource = typeof(SubAreaNodeRelationWrapper);
            // 
            // areaDivisionListBindingSource
            // 
            this.areaDivisionListBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots.AreaDivision);
            // 
            // emissionsPerSubAreaBindingSource
            //             
            this.emissionsPerSubAreaBindingSource.AllowNew = false;
            this.emissionsPerSubAreaBindingSource.DataSource = typeof(SubAreaSourceWrapper);
            // 
            // AreaDivisionListView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "AreaDivisionListView";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.areaDivisionGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.areaDivisionListTableView)).EndInit();
            this.selectedAreaDivisionGroupBox.ResumeLayout(false);
            this.selectedAreaDivisionTabControl.ResumeLayout(false);
            this.subAreaNodeRelationTabPage.ResumeLayout(false);
            this.subAreaNodeRelationButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.subAreaNodeRelationTableView)).EndInit();
            this.emissionsPerSubAreaTabPage.ResumeLayout(false);
            this.emissionsPerSubAreaButtonPanel.ResumeLayout(false);
            this.emissionsPerSubAreaButtonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.emissionsPerSubAreaTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.subAreaNodeRelationBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.areaDivisionListBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emissionsPerSubAreaBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

    public partial class AreaDivisionListView
    {
        #region IView Members

        /// <summary>
        /// Explicit IView implementation that returns the control's own Visible value.
        /// </summary>
        bool IView.Visible
        {
            get { return Visible; }
        }
        #endregion
    }
}
