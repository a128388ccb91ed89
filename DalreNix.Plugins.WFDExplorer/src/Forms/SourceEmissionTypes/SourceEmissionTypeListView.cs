/*
 * A WinForms control that shows a list of source emission types in an editable two-column table
 * for Name and Description, bound through a BindingSource. Assigning Data moves the list's change
 * and property events onto one delayed handler, which refreshes the table unless a cell is being
 * edited. Removing a type that the project still references opens dialogs first: the user picks a
 * replacement and, where needed, a merge method, or cancels the removal. Name edits must be unique
 * ignoring case, and new rows get a generated name. Removal handling relies on WFDProject having
 * been set.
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
using ObraZo.Utils.Data;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer.Forms.SourceEmissionTypes
{
    public class SourceEmissionTypeListView : UserControl, IWFDProjectView
    {
        private DataObjects.Project.WFDProject wfdProject;
        private IEventedList<SourceEmissionType> data;
        private readonly DelayedEventHandler<EventArgs> refreshTableView;
        private IContainer components;
        private TableView sourceEmissionTypesTableView;
        private BindingSource sourceEmissionTypesBindingSource;

        public SourceEmissionTypeListView()
        {
            InitializeComponent();
            InitializeTableView();

            // Both CollectionChanged and PropertyChanged of the list go through this single
            // delayed handler, so every list change ends in SourceEmissionTypesChanged rather than
            // a direct table update.
            refreshTableView = new DelayedEventHandler<EventArgs>((param0, param1) => SourceEmissionTypesChanged())
            {
                SynchronizingObject = this
            };
        }

        #region IView Members

        public object Data
        {
            get { return data; }
            set
            {
                // Handlers are detached from the previous list first, so a replaced list no longer
                // drives this view.
                if (data != null)
                {
                    data.CollectionChanging -= SourceEmissionTypesCollectionChanging;
                    data.CollectionChanged -= refreshTableView;
                    (data as INotifyPropertyChanged).PropertyChanged -= refreshTableView;
                }

                // A value of another type throws here. Null clears the binding and leaves no
                // handlers attached.
                data = (IEventedList<SourceEmissionType>)value;

                if (data == null)
                {
                    sourceEmissionTypesBindingSource.DataSource = null;
                    return;
                }

                sourceEmissionTypesBindingSource.DataSource = data;
                data.CollectionChanging += SourceEmissionTypesCollectionChanging;
                data.CollectionChanged += refreshTableView;
                (data as INotifyPropertyChanged).PropertyChanged += refreshTableView;

                sourceEmissionTypesTableView.BestFitColumns(false);
            }
        }

        public Image Image
        {
            get { return Resources.script__arrow; }
            set { }
        }

        public void EnsureVisible(object item)
        {
        }

        public ViewInfo ViewInfo { get; set; }

        bool ObraZo.Controls.IView.Visible
        {
            get { return Visible; }
        }

        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set { wfdProject = (DataObjects.Project.WFDProject)value; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The delayed handler is disabled before it is disposed. This branch runs whenever
                // disposing is true, since InitializeComponent always creates components.
                refreshTableView.Enabled = false;
                refreshTableView.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeTableView()
        {
            sourceEmissionTypesBindingSource.AddingNew += SourceEmissionTypesBindingSourceAddingNew;
            sourceEmissionTypesTableView.Data = sourceEmissionTypesBindingSource;
            sourceEmissionTypesTableView.InputValidator = SourceEmissionTypesTableViewInputValidator;
            sourceEmissionTypesTableView.AddColumn("Name", Resources.SourceEmissionTypeListView_InitializeSourceEmissionTypesTableView_Name);
            sourceEmissionTypesTableView.AddColumn("Description", Resources.SourceEmissionTypeListView_InitializeSourceEmissionTypesTableView_Description);
        }

        private void SourceEmissionTypesChanged()
        {
            // Refreshing is skipped while a cell is in edit mode, so the table is not reloaded
            // under the editor. This method does not replay the skipped refresh later.
            if (sourceEmissionTypesTableView.IsEditing)
            {
                return;
            }

            sourceEmissionTypesTableView.RefreshData();
            sourceEmissionTypesTableView.BestFitColumns(false);
        }

        private void SourceEmissionTypesCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only removals are handled here. Setting e.Cancel keeps the item in the list, and
            // unreferenced types are removed without any prompt.
            if (e.Action != NotifyCollectionChangeAction.Remove) return;

            var removedSourceEmissionType = e.Item as SourceEmissionType;
            if (removedSourceEmissionType == null) return;

            if (!wfdProject.IsSourceEmissionTypeReferenced(removedSourceEmissionType)) return;

            SourceEmissionType selectedEmissionType = null;
            SourceEmissionTypeDeleteDialog sourceEmissionTypeDeleteDialog;
            Action<ISource> emissionMergeAction;

            // The loop lets the user step back from the merge dialog to the delete dialog with the
            // earlier replacement preselected, instead of cancelling the whole removal.
            while (true)
            {
                // With only one type left there is nothing to replace it with. After OK, the
                // project replaces it with null and no merge action.
                if (data.Count == 1)
                {
                    if (MessageBox.Show(string.Format(Resources.SourceEmissionTypeListView_Delete_last_source_emission_type_dialog_message, removedSourceEmissionType.Name),
                        Resources.SourceEmissionTypeListView_SourceEmissionTypesCollectionChanging_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        e.Cancel = true;
                        return;
                    }

                    wfdProject.ReplaceSourceEmissionType(removedSourceEmissionType, null, null);
                    return;
                }

                sourceEmissionTypeDeleteDialog = new SourceEmissionTypeDeleteDialog(removedSourceEmissionType, data);

                if (selectedEmissionType != null)
                {
                    sourceEmissionTypeDeleteDialog.SelectedSourceEmissionType = selectedEmissionType;
                }

                if (sourceEmissionTypeDeleteDialog.ShowDialog() != DialogResult.OK)
                {
                    e.Cancel = true;
                    return;
                }

                // Average removal efficiency is the default merge, used unchanged when the
                // replacement does not need a merge choice.
                emissionMergeAction = EmissionMerger.AverageRemEffEmissionMerger;

                if (wfdProject.SourceEmissionTypeReplaceResultsInEmissionMergeWithRemovalEfficiency(removedSourceEmissionType, sourceEmissionTypeDeleteDialog.SelectedSourceEmissionType))
                {
                    var emissionMergeDialog = new EmissionMergeDialog(removedSourceEmissionType.UniqueDescription);
                    if (emissionMergeDialog.ShowDialog() != DialogResult.OK)
                    {
                        selectedEmissionType = sourceEmissionTypeDeleteDialog.SelectedSourceEmissionType;
                        continue;
                    }

                    emissionMergeAction = emissionMergeDialog.UseAverageRemovalEfficiency
                                            ? EmissionMerger.AverageRemEffEmissionMerger
                                            : EmissionMerger.EffluentValueEmissionMerger;
                }

                break;
            }

            wfdProject.ReplaceSourceEmissionType(removedSourceEmissionType, sourceEmissionTypeDeleteDialog.SelectedSourceEmissionType, emissionMergeAction);

            // The removed type can still be found with IndexOf, since this handler runs while the
            // removal can still be cancelled. Its row is then dropped from the current selection.
            var rowIndexToRemoveFromSelection = sourceEmissionTypesTableView.GetRowIndexByDataSourceIndex(data.IndexOf(removedSourceEmissionType));
            sourceEmissionTypesTableView.SelectRows(sourceEmissionTypesTableView.SelectedRowsIndices.Where(i => i != rowIndexToRemoveFromSelection).ToArray(), true);
        }

        /// <summary>
        /// Returns a message and a validity flag. Only column 0, Name, is checked. Example: with
        /// "Industry" and "Traffic" present, renaming Traffic to "industry" fails, but renaming
        /// Industry to "INDUSTRY" passes because the edited item is left out of the comparison.
        /// </summary>
        private ObraZo.Utils.Tuple<string, bool> SourceEmissionTypesTableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            var columnIndex = tableViewCell.Column.AbsoluteIndex;
            if (columnIndex != 0)
            {
                return new ObraZo.Utils.Tuple<string, bool>(string.Empty, true);
            }

            // A missing list or a null value is accepted without comparison.
            if (data == null || value == null)
            {
                return new ObraZo.Utils.Tuple<string, bool>(string.Empty, true);
            }

            var dataSourceRowIndex = sourceEmissionTypesTableView.GetDataSourceIndexByRowIndex(tableViewCell.RowIndex);

            // int.MinValue means the row has no matching data-source item. In that case every item
            // in the list is compared.
            var oldSourceEmissionType = dataSourceRowIndex != int.MinValue
                                            ? data[dataSourceRowIndex]
                                            : null;

            var filteredlist = oldSourceEmissionType != null
                                   ? data.Where(@set => @set != oldSourceEmissionType)
                                   : data;

            var nameAlreadyUsed = filteredlist.Any(@set => @set.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase));
            if (!nameAlreadyUsed)
            {
                return new ObraZo.Utils.Tuple<string, bool>(string.Empty, true);
            }
            
            return new ObraZo.Utils.Tuple<string, bool>(Resources.SourceEmissionTypeListView_SourceEmissionTypesTableViewInputValidator_Emission_type_name_must_be_unique, false);
        }

        private void SourceEmissionTypesBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // NamingHelper builds the name from the resource filter and the current list, so a new
            // row does not start with a duplicate name that the validator would reject.
            var sourceEmissionType = new SourceEmissionType
                                         {
                                             Name = NamingHelper.GetUniqueName<SourceEmissionType>(Resources.SourceEmissionTypeListView_SourceEmissionTypesBindingSourceAddingNew_Emission_type_filter, data, typeof(SourceEmissionType)),
                                         };

            e.NewObject = sourceEmissionType;
        }

        /// <summary>
        /// The designer layout comes first. The binding source is typed to SourceEmissionType until
        /// Data supplies a real list, and the columns are added afterwards by InitializeTableView,
        /// because AutoGenerateColumns is off.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            sourceEmissionTypesTableView = new TableView();
            sourceEmissionTypesBindingSource = new BindingSource(components);
            ((ISupportInitialize)sourceEmissionTypesTableView).BeginInit();
            ((ISupportInitialize)sourceEmissionTypesBindingSource).BeginInit();
            SuspendLayout();
            // 
            // sourceEmissionTypesTableView
            // 
            sourceEmissionTypesTableView.AllowAddNewRow = true;
            sourceEmissionTypesTableView.AllowDeleteRow = true;
            sourceEmissionTypesTableView.AutoGenerateColumns = false;
            sourceEmissionTypesTableView.AutoScroll = true;
            sourceEmissionTypesTableView.AutoScrollMinSize = new Size(400, 0);
            sourceEmissionTypesTableView.ColumnAutoWidth = true;
            sourceEmissionTypesTableView.DisplayCellFilter = null;
            sourceEmissionTypesTableView.Dock = DockStyle.Fill;
            sourceEmissionTypesTableView.HeaderHeigth = -1;
            sourceEmissionTypesTableView.InputValidator = null;
            sourceEmissionTypesTableView.InvalidCellBackgroundColor = Color.Tomato;
            sourceEmissionTypesTableView.InvalidCellFilter = null;
            sourceEmissionTypesTableView.Location = new Point(0, 0);
            sourceEmissionTypesTableView.MultipleCellEdit = true;
            sourceEmissionTypesTableView.MultiSelect = true;
            sourceEmissionTypesTableView.Name = "sourceEmissionTypesTableView";
            sourceEmissionTypesTableView.ReadOnly = false;
            sourceEmissionTypesTableView.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            sourceEmissionTypesTableView.ReadOnlyCellFilter = null;
            sourceEmissionTypesTableView.ReadOnlyCellForeColor = Color.Black;
            sourceEmissionTypesTableView.RowSelect = false;
            sourceEmissionTypesTableView.RowValidator = null;
            sourceEmissionTypesTableView.ShowRowNumbers = false;
            sourceEmissionTypesTableView.Size = new Size(460, 384);
            sourceEmissionTypesTableView.TabIndex = 0;
            sourceEmissionTypesTableView.UseCenteredHeaderText = false;
            // 
            // sourceEmissionTypesBindingSource
            // 
            sourceEmissionTypesBindingSource.DataSource = typeof(SourceEmissionType);
            // 
            // SourceEmissionTypeListView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(sourceEmissionTypesTableView);
            Name = "SourceEmissionTypeListView";
            Size = new Size(460, 384);
            ((ISupportInitialize)sourceEmissionTypesTableView).EndInit();
            ((ISupportInitialize)sourceEmissionTypesBindingSource).EndInit();
            ResumeLayout(false);
        }
    }
}
