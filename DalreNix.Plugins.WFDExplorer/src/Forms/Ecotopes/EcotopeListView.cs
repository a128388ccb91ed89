/*
 * Shows ecotopes in a table beside a checked list of water types, and lets the user edit which
 * water types the focused ecotope supports. The Data setter binds the list to the table and routes
 * its change events through a delayed handler that refreshes and refits the table unless a cell is
 * being edited. Setting a non-null WFDProject fills the checked list. After that, each change of
 * focused row reloads the check marks from that ecotope's WaterTypes. Checking or unchecking an
 * item writes back into the same WaterTypes list. The focusedRowChanged flag, shared by both
 * handlers, keeps the reload itself from being written back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;


namespace DalreNix.Plugins.WFDExplorer.Forms.Ecotopes
{
    public partial class EcotopeListView : UserControl, IWFDProjectView
    {
        private IWFDProject wfdProject;
        /// <summary>
        /// Assigned through Data with a direct cast, so a non-null value that is not an
        /// IEventedList&lt;Ecotope&gt; throws InvalidCastException.
        /// </summary>
        private IEventedList<Ecotope> data;

        /// <summary>
        /// Both CollectionChanged and PropertyChanged of the bound list go through this handler to
        /// EcotopesChanged, and Dispose shuts it down.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> refreshTableView;
        /// <summary>
        /// Set to true while the focus handler rewrites the check marks, so CheckedListBoxItemCheck
        /// ignores the ItemCheck events those programmatic changes raise.
        /// </summary>
        private bool focusedRowChanged;

        public EcotopeListView()
        {
            InitializeComponent();
            InitializeTableView();
            // The handler ignores its sender and arguments and only calls EcotopesChanged.
            refreshTableView = new DelayedEventHandler<EventArgs>((sender, e) => EcotopesChanged()) { SynchronizingObject = this };
        }

        public object Data
        {
            get { return data; }
            set
            {
                // Detach from the previous list so it no longer refreshes this view.
                if (data != null)
                {
                    data.CollectionChanged -= refreshTableView;
                    data.PropertyChanged -= refreshTableView;
                }
                data = (IEventedList<Ecotope>)value;

                // A null value clears the binding and leaves no event subscriptions behind.
                if (data == null)
                {
                    ecotopesBindingSource.DataSource = null;
                    return;
                }

                ecotopesBindingSource.DataSource = data;

                data.CollectionChanged += refreshTableView;
                data.PropertyChanged += refreshTableView;

                // Force auto size
                ecotopesTableView.BestFitColumns(false);
            }
        }

        public Image Image
        {
            // Always returns the same resource image, and the setter discards any value.
            get { return Resources.block__arrow; }
            set { }
        }

        public void EnsureVisible(object item) { }

        public ViewInfo ViewInfo { get; set; }

        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            set
            {
                // Assigning null keeps the checked list as it was, while a non-null project
                // rebuilds it and syncs the checks with the focused row.
                wfdProject = value;

                if (wfdProject != null)
                {
                    InitializeCheckedListBox();
                    EcotopesTableViewFocusedRowChanged(null, null);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The delayed handler is shut down only on an explicit dispose with a non-null
                // components container.
                refreshTableView.Enabled = false;
                refreshTableView.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeTableView()
        {
            // The AddingNew handler supplies a uniquely named Ecotope, though AllowNew and
            // AllowAddNewRow are switched off below.
            ecotopesBindingSource.AddingNew += EcotopesBindingSourceAddingNew;
            ecotopesTableView.Data = ecotopesBindingSource;
            ecotopesTableView.InputValidator += EcotopesTableViewInputValidator;
            ecotopesTableView.FocusedRowChanged += EcotopesTableViewFocusedRowChanged;
            
            // Columns bind by property name, so Name appears under the Id heading and LongName
            // under the Name heading.
            ecotopesTableView.AddColumn("Name", Resources.EcotopeListView_InitializeTableView_Id);
            ecotopesTableView.AddColumn("LongName", Resources.EcotopeListView_InitializeTableView_Name);
            // Only column index 1 (LongName) is editable, and every other column is read-only.
            ecotopesTableView.ReadOnlyCellFilter += arg => arg.Column.AbsoluteIndex != 1;
            ecotopesBindingSource.AllowNew = false;
            ecotopesTableView.AllowAddNewRow = false;
            ecotopesTableView.AllowDeleteRow = false;
        }

        private void InitializeCheckedListBox()
        {
            // ToList takes a snapshot without the water type named "Unknown", so the item indices
            // match the positions in this list.
            checkedListBox.DataSource = WFDProject.SupportedEcotopeWaterTypes.Where(swt => swt.Name != "Unknown").ToList();
            checkedListBox.ItemCheck += CheckedListBoxItemCheck;
        }

        private void EcotopesChanged()
        {
            // No refresh happens mid-edit, so changes arriving during an edit stay unseen until a
            // later change event refreshes again.
            if (ecotopesTableView.IsEditing)
            {
                return;
            }

            ecotopesTableView.RefreshData();
            ecotopesTableView.BestFitColumns(false);
        }

        /// <summary>
        /// Returns a message and a validity flag, and only column 0 (Name) is checked. Names must
        /// be unique ignoring case: if another ecotope is named "Reed", entering "reed" fails.
        /// Re-entering "REED" on the "Reed" row itself passes.
        /// </summary>
        private ObraZo.Utils.Tuple<string, bool> EcotopesTableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column.AbsoluteIndex != 0)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            if (data == null || value == null)
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            // int.MinValue means the row maps to no list item, and then the value is compared
            // against every ecotope.
            var index = ecotopesTableView.GetDataSourceIndexByRowIndex(tableViewCell.RowIndex);
            var selectedEcotope = index != int.MinValue ? data[index] : null;

            var allEcotopesExceptSelectedEcotope = selectedEcotope != null
                                                  ? data.Where(e => e != selectedEcotope)
                                                  : data;

            if (!allEcotopesExceptSelectedEcotope.Any(e => e.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }

            return new ObraZo.Utils.Tuple<string, bool>(Resources.EcotopeListView_EcotopesTableViewInputValidator_Ecotope_name_must_be_unique, false);
        }

        private void EcotopesBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // The name comes from the resource prefix, made unique against the names already in
            // data.
            e.NewObject = new Ecotope { Name = NamingHelper.GetUniqueName(Resources.EcotopeListView_EcotopesBindingSourceAddingNew_Ecotope_filter, data, typeof(Ecotope)) };
        }

        private void EcotopesTableViewFocusedRowChanged(object sender, EventArgs e)
        {
            if (checkedListBox.DataSource == null)
            {
                return;
            }

            // Setting the focused row changed flag prevents a checked list box check event resulting
            // in undesired changes to the ecotope's supported water types

            focusedRowChanged = true;

            // Uncheck all checked items in the checked list box
            for (var i = 0; i < checkedListBox.Items.Count; i++)
            {
                checkedListBox.SetItemChecked(i, false);
            }

            // Get the ecotope that belongs to the focused row
            var focusedEcotopeIndex = ecotopesTableView.GetDataSourceIndexByRowIndex(ecotopesTableView.FocusedRowIndex);
            // With no ecotope behind the focused row, the list is disabled and left fully
            // unchecked.
            if (focusedEcotopeIndex == int.MinValue)
            {
                checkedListBox.Enabled = false;
                return;
            }
            checkedListBox.Enabled = true;
            var focusedEcotope = data[focusedEcotopeIndex];
            // This is the list built in InitializeCheckedListBox, so its indices line up with the
            // checked list's items.
            var supportedWaterTypes = ((System.Collections.Generic.IEnumerable<EcotopeWaterType>)checkedListBox.DataSource).ToList();

            // Check each item in the checked list box that is used in the ecotope's supported water types
            foreach (var waterType in focusedEcotope.WaterTypes)
            {
                // Matching is by Name, not by reference, and water types with no entry in the list
                // (such as "Unknown") get no check mark.
                var checkedItem = supportedWaterTypes.FirstOrDefault(swt => swt.Name == waterType.Name);
                if (checkedItem != null)
                {
                    checkedListBox.SetItemChecked(supportedWaterTypes.IndexOf(checkedItem), true);
                }
            }

            focusedRowChanged = false;
        }

        private void CheckedListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Events raised while the checks are being reloaded, or before any data is bound,
            // change nothing.
            if (data == null || focusedRowChanged)
            {
                return;
            }

            // Get the ecotope that belongs to the focused row
            var focusedEcotopeIndex = ecotopesTableView.GetDataSourceIndexByRowIndex(ecotopesTableView.FocusedRowIndex);
            if (focusedEcotopeIndex == int.MinValue)
            {
                return;
            }
            var focusedEcotope = data[focusedEcotopeIndex];

            // Determine the ecotope's supported water type for the checked list box item that was checked/unchecked
            var supportedWatertype = ((System.Collections.Generic.IEnumerable<EcotopeWaterType>)checkedListBox.DataSource).ElementAt(e.Index);
            // The ecotope's own entry is found by name, because it may be a different instance
            // from the project's water type.
            var selectedEcotopesSupportedWaterType = focusedEcotope.WaterTypes.FirstOrDefault(wt => wt.Name == supportedWatertype.Name);

            // ItemCheck fires before the check state changes, so NewValue holds the state the item
            // is about to take.
            if (e.NewValue == CheckState.Checked)
            {
                // Add supported water type, if it was selected and does not already exist in the ecotope's supported water types
                if (selectedEcotopesSupportedWaterType == null)
                {
                    // The project's own water type instance is added, not a copy.
                    focusedEcotope.WaterTypes.Add(supportedWatertype);
                }
            }
            else
            {
                // Remove supported water type, if it was unselected and does exist in the ecotope's supported water types
                if (selectedEcotopesSupportedWaterType != null)
                {
                    focusedEcotope.WaterTypes.Remove(selectedEcotopesSupportedWaterType);
                }
            }
        }

        #region bs
        /// <summary>
        /// Explicit IView implementation that returns the control's Visible property.
        /// </summary>
        bool ObraZo.Controls.IView.Visible { get { return this.Visible; } }
        #endregion
    }
}
