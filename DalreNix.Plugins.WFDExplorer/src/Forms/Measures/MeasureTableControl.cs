/*
 * Shows a list of measure definitions as an editable table, wrapping each definition in a
 * MeasureRow that the table reaches through a BindingSource. Setting Definitions rebuilds that row
 * list and listens for changes to the list, so the grid redraws. Deleting a row from the row list
 * also removes its definition from Definitions. AddCollectionsOnly switches between a
 * collection-only layout and the normal layout, which changes the visible columns, a caption and
 * the type values offered. Drag and drop carries lists of definitions: a single right click starts
 * a drag of the selected definitions, and a drop appends those not yet present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    /// <summary>
    /// Table of measure definitions
    /// </summary>
    public class MeasureTableControl : UserControl
    {
        /// <summary>
        /// Property names of MeasureRow bound to the table columns; TypeColumn is also matched
        /// against PropertyName to raise TypeChanged.
        /// </summary>
        private const string NameColumn = "Name";
        private const string LongNameColumn = "LongName";
        private const string TypeColumn = "TypeAsString";
        private const string VariablesColumn = "VariableInfo";
        private const string ObjectsColumn = "ObjectsInfo";
        private bool addCollectionsOnly;
        private IEventedList<IMeasureDefinition> definitions;
        private IEventedList<MeasureRow> measureRows;
        /// <summary>
        /// Descriptions of every MeasureType value, filled in InitializeTable and filtered again on
        /// each call to SetTypeColumnEditor.
        /// </summary>
        private IEnumerable<string> measureTypes;

        public MeasureTableControl()
        {
            InitializeComponent();
            // InitializeComponent must run first, because InitializeTable uses tableView1 and
            // bindingSourceMeasure.
            InitializeTable();
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return tableView1.ContextMenuStrip; }
            // Appends the given strip's items to the table's own menu instead of replacing it, and
            // ignores null. The items are first copied to a list because adding a ToolStripItem to
            // another strip takes it out of its old owner's collection, which would change the
            // collection while it is being enumerated.
            set
            {
                if (value == null)
                {
                    return;
                }
                var items = value.Items.OfType<ToolStripItem>().ToList();
                foreach (var item in items)
                {
                    tableView1.ContextMenuStrip.Items.Add(item);
                }
            }
        }

        public bool SupportDrag { get; set; }

        public bool SupportDrop { get; set; }

        public bool AllowNew
        {
            get
            {
                return bindingSourceMeasure.AllowNew;
            }
            set { bindingSourceMeasure.AllowNew = value; }
        }

        public bool AddCollectionsOnly
        {
            get { return addCollectionsOnly; }
            set
            {
                addCollectionsOnly = value;
                // Each set rebuilds the type editor and the column layout, so it needs the columns
                // and measureTypes from InitializeTable to exist.
                UseCollectionOnly();               
            }
        }

        private void UseCollectionOnly()
        {
            SetTypeColumnEditor();
            var typeColumn = tableView1.GetColumnByName(TypeColumn);
            var variablesColumn = tableView1.GetColumnByName(VariablesColumn);
            var objectsColumn = tableView1.GetColumnByName(ObjectsColumn);

            // In collection mode the Type and Objects columns are hidden and Variables is
            // captioned "Measures".
            typeColumn.Visible = !addCollectionsOnly;
            objectsColumn.Visible = !addCollectionsOnly;
            variablesColumn.Caption = addCollectionsOnly ? "Measures" : "Variables";
            tableView1.GetColumnByName(NameColumn).DisplayIndex = 0;
            tableView1.GetColumnByName(LongNameColumn).DisplayIndex = 1;
            variablesColumn.DisplayIndex = 3;
            if (addCollectionsOnly)
            {
                // other columns are not visible
                return;
            }
            // Normal mode gives the order Id, Name, Type, Variables, Objects.
            typeColumn.DisplayIndex = 2;
            objectsColumn.DisplayIndex = 4;
        }

        private void SetTypeColumnEditor()
        {
            // Types are compared by description, because measureTypes holds descriptions rather
            // than enum values. Collection mode offers only the collection type, and normal mode
            // offers every other type. Each call installs a new editor.
            var collectionDescr = EnumDescriptionAttributeTypeConverter.GetEnumDescription(MeasureType.MeasureCollection);
            var types = addCollectionsOnly ? measureTypes.Where(mt => mt == collectionDescr) : 
                                             measureTypes.Where(mt => mt != collectionDescr);
            var typeColumn = tableView1.GetColumnByName(TypeColumn);
            typeColumn.Editor = new ObraZo.Controls.Swf.Editors.ComboBoxTypeEditor()
            {
                Items = types
            };            
        }

        public bool AllowDelete
        {
            get { return tableView1.AllowDeleteRow; }
            set
            {
                tableView1.AllowDeleteRow = value;
            }
        }

        public bool ReadOnly
        {
            get { return tableView1.ReadOnly; }
            set { tableView1.ReadOnly = value; }
        }

        public IEventedList<IMeasureDefinition> Definitions
        {
            get { return definitions; }
            set
            {
                if (definitions != null)
                {
                    // The old list is unsubscribed first, so it no longer triggers refreshes after
                    // it is replaced.
                    definitions.PropertyChanged -= RefreshData;
                }
                definitions = value;
                SetMeasureRows();
                if (definitions != null)
                {
                    definitions.PropertyChanged += RefreshData;
                }
            }
        }

        public IMeasureDefinition SelectedDefinition
        {
            get
            {
                var row = tableView1.CurrentFocusedRowObject as MeasureRow;
                return row == null ? null : row.Definition;
            }
        }

        public IEnumerable<IMeasureDefinition> GetSelectedObjects()
        {
            // Indices equal to int.MinValue are skipped. The method returns null rather than an
            // empty sequence when nothing is selected, so callers must check for null. The result
            // is lazy and reads the table when it is enumerated.
            var indexes = tableView1.SelectedRowsIndices.Where(row => row != int.MinValue);
            if(indexes.Count() == 0)
                return null;
            // Each grid row index is translated to an index into the bound data before that row is
            // read.
            var rows = indexes.Select(i => tableView1.GetDataSourceIndexByRowIndex(i));
            var data = (IList)tableView1.Data;
            return rows.Select(i => data[i]).Cast<MeasureRow>().Select(mr => mr.Definition);
        }

        public void RefreshTable()
        {
            // Nothing is refreshed while a cell is being edited.
            if (tableView1.IsEditing)
            {
                return;
            }
            // Rows are rebuilt only when the counts differ. For example, 6 definitions against 5
            // rows triggers a rebuild, while 5 against 5 only redraws.
            if (definitions != null && (measureRows == null || definitions.Count() != measureRows.Count()))
            {
                SetMeasureRows();
            }
            tableView1.RefreshData();
        }

        /// <summary>
        /// Refresh only the data in the table, this is only work if the number of components has not been changed
        /// </summary>
        public void RefreshDataOnly()
        {
            if (tableView1.IsEditing)
            {
                return;
            }

            tableView1.RefreshData();
        }

        /// <summary>
        /// Handler for definitions.PropertyChanged. It redraws the table without rebuilding the
        /// rows.
        /// </summary>
        private void RefreshData(object sender, EventArgs e)
        {
            RefreshDataOnly();
        }

        public event EventHandler FocusedRowChanged;

        public event EventHandler TypeChanged;

        private void InitializeTable()
        {
            tableView1.Data = bindingSourceMeasure;
            tableView1.ColumnAutoWidth = true;
            tableView1.AddColumn(NameColumn, "Id");
            tableView1.AddColumn(LongNameColumn, "Name");
            tableView1.AddColumn(TypeColumn, "Type");
            tableView1.AddColumn(VariablesColumn, "Variables");
            tableView1.AddColumn(ObjectsColumn, "Objects");

            // Only the string part of each pair from EnumHelper.ToList is kept. The query is lazy
            // and is enumerated on each use.
            measureTypes = EnumHelper.ToList(typeof(MeasureType)).Cast<KeyValuePair<Enum, string>>().Select(kvp => kvp.Value);
            // Going through the property runs UseCollectionOnly, which sets up the type editor and
            // the normal-mode column layout.
            AddCollectionsOnly = false;
            tableView1.FocusedRowChanged += TableView1FocusedRowChanged;
        }

        private void TableView1FocusedRowChanged(object sender, EventArgs e)
        {
            if (FocusedRowChanged != null)
            {
                FocusedRowChanged(sender, e);
            }
        }

        private void DataGridView1DragOver(object sender, DragEventArgs e)
        {
            // The drop is accepted only for a List<IMeasureDefinition>, which is the type
            // DataGridView1MouseDown puts on the drag.
            var data = e.Data.GetData(typeof(List<IMeasureDefinition>));
            e.Effect = (SupportDrop && data != null) ? DragDropEffects.Link : DragDropEffects.None;
        }

        private void DataGridView1DragDrop(object sender, DragEventArgs e)
        {
            var data = e.Data.GetData(typeof(List<IMeasureDefinition>));
            if(!SupportDrop || data == null || Definitions == null)
                return;
            // Where is lazy, so Contains runs after the earlier additions. For example, dropping
            // [a, b, a] onto [b] adds a once, and b and the second a are skipped.
            var newItems = ((List<IMeasureDefinition>) data).Where(md => !Definitions.Contains(md));
            foreach (var newItem in newItems)
            {
                Definitions.Add(newItem);
            }
            // The rows are rebuilt so that the added definitions appear in the table.
            SetMeasureRows();
        }

        [InvokeRequired]
        private void SetMeasureRows()
        {
            // Handlers are detached from the old row list so that it no longer removes definitions
            // or raises events.
            if (measureRows != null)
            {
                measureRows.CollectionChanging -= MeasureRowsCollectionChanging;
                measureRows.PropertyChanged -= MeasureRowsControlPropertyChanged;
            }

            // Each row wraps one definition and also receives the whole definition list.
            measureRows = (Definitions == null) ? null :
                new EventedList<MeasureRow>(Definitions.Select(md => new MeasureRow(Definitions, md)));

            // Clear binding before changing the bound list
            bindingSourceMeasure.DataSource = null;
            // A null measureRows leaves the binding empty, and no handlers are attached.
            bindingSourceMeasure.DataSource = measureRows;

            if (measureRows == null)
            {
                return;
            }
            measureRows.CollectionChanging += MeasureRowsCollectionChanging;
            measureRows.PropertyChanged += MeasureRowsControlPropertyChanged;
        }

        private void MeasureRowsControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A refresh is scheduled only when the sender is neither a MeasureRow nor an
            // IMeasureDefinition.
            if (!(sender is MeasureRow) && !(sender is IMeasureDefinition))
            {
                tableView1.ScheduleRefresh();
            }
            if (TypeChanged == null)
            {
                return;
            }
            // TypeChanged fires only for changes to the TypeAsString property and passes the
            // original sender on.
            if (e.PropertyName == TypeColumn)
            {
                TypeChanged(sender, e);
            }
        }

        private void MeasureRowsCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only Remove actions on the current row list are handled, so deleting a row in the
            // grid also removes the wrapped definition from Definitions.
            if (sender != measureRows || e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }
            Definitions.Remove(((MeasureRow) e.Item).Definition);
        }

        private void BindingSourceMeasureAddingNew(object sender, AddingNewEventArgs e)
        {
            // A new row's type depends on the mode: MeasureCollection in collection mode, and
            // EcologicalMeasure otherwise.
            e.NewObject = new MeasureRow(Definitions)
                              {
                                  Type =
                                      AddCollectionsOnly
                                          ? MeasureType.MeasureCollection
                                          : MeasureType.EcologicalMeasure
                              };
        }

        private void DataGridView1MouseDown(object sender, MouseEventArgs e)
        {
            // A drag starts only when SupportDrag is set and the click is a single right click.
            if (!SupportDrag || e.Button != MouseButtons.Right || e.Clicks != 1)
            {
                return;
            }
            var selectedObjects = GetSelectedObjects();
            if (selectedObjects == null || selectedObjects.Count() == 0)
            {
                return;
            }
            // copy the measures to the drag-drop data
            DoDragDrop(selectedObjects.ToList(), DragDropEffects.Copy | DragDropEffects.Link);
        }

        public int SelectedRowIndex
        {
            get
            {
                // Converts the focused grid row into an index into the bound data.
                return tableView1.GetDataSourceIndexByRowIndex(tableView1.FocusedRowIndex);
            }
        }

        public void SelectLastLine()
        {
            // Selects and focuses the row at RowCount - 1, the last row.
            tableView1.SelectRow(tableView1.RowCount - 1, true);
            tableView1.FocusedRowIndex = tableView1.RowCount - 1;
        }

        /// <summary>
        /// Clear selection
        /// </summary>
        public void ClearSelection()
        {
            tableView1.ClearSelection();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Mirrors the unsubscription in the Definitions setter, so the list no longer calls
            // into a disposed control.
            if (disposing && definitions != null)
            {
                definitions.PropertyChanged -= RefreshData;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tableView1 = new ObraZo.Controls.Swf.Table.TableView();
            this.bindingSourceMeasure = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceMeasure)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewComboBoxColumn1.DataPropertyName = "Type";
            this.dataGridViewComboBoxColumn1.HeaderText = "Type";
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // tableView1
            // 
            this.tableView1.AllowAddNewRow = true;
            this.tableView1.AllowDeleteRow = true;
            this.tableView1.AllowDrop = true;
            this.tableView1.AutoGenerateColumns = false;
            this.tableView1.ColumnAutoWidth = false;
            this.tableView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableView1.HeaderHeigth = -1;
            this.tableView1.InputValidator = null;
            this.tableView1.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView1.InvalidCellFilter = null;
            this.tableView1.Location = new System.Drawing.Point(0, 0);
            this.tableView1.MultipleCellEdit = true;
            this.tableView1.Name = "tableView1";
            this.tableView1.ReadOnly = false;
            this.tableView1.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.tableView1.ReadOnlyCellFilter = null;
            this.tableView1.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView1.RowSelect = true;
            this.tableView1.ShowRowNumbers = false;
            this.tableView1.Size = new System.Drawing.Size(562, 367);
            this.tableView1.TabIndex = 1;
            this.tableView1.UseCenteredHeaderText = false;
            this.tableView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.DataGridView1DragDrop);
            this.tableView1.DragOver += new System.Windows.Forms.DragEventHandler(this.DataGridView1DragOver);
            this.tableView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGridView1MouseDown);
            // 
            // bindingSourceMeasure
            // 
            this.bindingSourceMeasure.DataSource = typeof(DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureRow);
            this.bindingSourceMeasure.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.BindingSourceMeasureAddingNew);
            // 
            // MeasureTableControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableView1);
            this.Name = "MeasureTableControl";
            this.Size = new System.Drawing.Size(562, 367);
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceMeasure)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Sits between measureRows and the table, and its AddingNew handler creates each new row.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSourceMeasure;
        private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private ObraZo.Controls.Swf.Table.TableView tableView1;

        #endregion
    }
}
