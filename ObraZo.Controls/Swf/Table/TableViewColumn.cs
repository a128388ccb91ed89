using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Editors;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// A column of a table view: its caption, visibility, editor and how its values are shown.
    /// </summary>
    public partial class TableViewColumn
    {
        private ITypeEditor editor;

        internal TableViewColumn(DataGridViewColumn column)
        {
            GridColumn = column;
        }

        internal DataGridViewColumn GridColumn { get; set; }

        /// <summary>
        /// The name of the member of the rows the column shows.
        /// </summary>
        public string Name
        {
            get { return string.IsNullOrEmpty(GridColumn.DataPropertyName) ? GridColumn.Name : GridColumn.DataPropertyName; }
        }

        public string Caption
        {
            get { return GridColumn.HeaderText; }
            set { GridColumn.HeaderText = value; }
        }

        public bool Visible
        {
            get { return GridColumn.Visible; }
            set { GridColumn.Visible = value; }
        }

        /// <summary>
        /// Edits the values of the column; with a ComboBoxTypeEditor the column offers its items
        /// (shown by their text) in a drop-down list.
        /// </summary>
        public ITypeEditor Editor
        {
            get { return editor; }
            set
            {
                editor = value;
                var comboBoxEditor = value as ComboBoxTypeEditor;
                if (comboBoxEditor != null && GridColumn.DataGridView != null)
                {
                    ShowItems(comboBoxEditor);
                }
            }
        }

        /// <summary>
        /// Shows the values of the column as text.
        /// </summary>
        public ICustomFormatter CustomFormatter { get; set; }

        /// <summary>
        /// Puts a drop-down column in place of the grid column, with the texts of the items.
        /// </summary>
        private void ShowItems(ComboBoxTypeEditor comboBoxEditor)
        {
            var comboBoxColumn = GridColumn as DataGridViewComboBoxColumn;
            if (comboBoxColumn == null)
            {
                comboBoxColumn = new DataGridViewComboBoxColumn { CellTemplate = new ComboBoxTypeEditorCell() };
                Replace(GridColumn, comboBoxColumn);
            }
            comboBoxColumn.Items.Clear();
            if (comboBoxEditor.Items != null)
            {
                comboBoxColumn.Items.AddRange(comboBoxEditor.Items.Cast<object>().Select(comboBoxEditor.Format).ToArray<object>());
            }
        }

        /// <summary>
        /// Puts the replacement, with the settings of the column, in its place (and behind its
        /// table view column).
        /// </summary>
        internal static void Replace(DataGridViewColumn column, DataGridViewColumn replacement)
        {
            replacement.Name = column.Name;
            replacement.DataPropertyName = column.DataPropertyName;
            replacement.HeaderText = column.HeaderText;
            replacement.ValueType = replacement.ValueType ?? column.ValueType;
            replacement.ReadOnly = column.ReadOnly;
            replacement.Visible = column.Visible;
            replacement.SortMode = column.SortMode;
            replacement.Width = column.Width;
            replacement.ToolTipText = column.ToolTipText;
            replacement.DefaultCellStyle = column.DefaultCellStyle;
            replacement.Tag = column.Tag;
            var dataGridView = column.DataGridView;
            var index = column.Index;
            var displayIndex = column.DisplayIndex;
            dataGridView.Columns.Remove(column);
            dataGridView.Columns.Insert(index, replacement);
            replacement.DisplayIndex = displayIndex;
            var tableViewColumn = replacement.Tag as TableViewColumn;
            if (tableViewColumn != null)
            {
                tableViewColumn.GridColumn = replacement;
            }
        }

        /// <summary>
        /// The column of a grid column (the same object each time).
        /// </summary>
        internal static TableViewColumn Of(DataGridViewColumn column)
        {
            var tableViewColumn = column.Tag as TableViewColumn;
            if (tableViewColumn == null)
            {
                tableViewColumn = new TableViewColumn(column);
                column.Tag = tableViewColumn;
            }
            return tableViewColumn;
        }
    }

    /// <summary>
    /// A cell of a column with a ComboBoxTypeEditor: the text chosen is stored as the item it shows.
    /// </summary>
    internal class ComboBoxTypeEditorCell : DataGridViewComboBoxCell
    {
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            var comboBoxEditor = (ComboBoxTypeEditor) TableViewColumn.Of(OwningColumn).Editor;
            return comboBoxEditor.GetItem(Convert.ToString(formattedValue));
        }
    }

    /// <summary>
    /// The columns of a table view; removing a column removes it from the table.
    /// </summary>
    public class TableViewColumnCollection : Collection<TableViewColumn>
    {
        private readonly DataGridView dataGridView;

        internal TableViewColumnCollection(DataGridView dataGridView)
            : base(dataGridView.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.Index).Select(TableViewColumn.Of).ToList())
        {
            this.dataGridView = dataGridView;
        }

        protected override void RemoveItem(int index)
        {
            dataGridView.Columns.Remove(this[index].GridColumn);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            dataGridView.Columns.Clear();
            base.ClearItems();
        }
    }
}
