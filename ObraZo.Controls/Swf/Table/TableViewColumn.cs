using System;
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
        /// Edits the values of the column; a ComboBoxTypeEditor takes a typed text as the item
        /// shown by it.
        /// </summary>
        public ITypeEditor Editor { get; set; }

        /// <summary>
        /// Shows the values of the column as text.
        /// </summary>
        public ICustomFormatter CustomFormatter { get; set; }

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
