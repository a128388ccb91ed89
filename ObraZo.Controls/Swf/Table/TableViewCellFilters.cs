using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tuple = ObraZo.Utils.Tuple<string, bool>;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// Columns added by name, cells made read-only, marked invalid or drawn otherwise by filters,
    /// values checked by an input validator, and the row objects of the table view.
    /// </summary>
    public partial class TableView
    {
        private Func<TableViewCell, bool> readOnlyCellFilter;
        private Func<TableViewCell, bool> invalidCellFilter;
        private Func<TableViewCellStyle, bool> displayCellFilter;
        private Func<TableViewCell, object, Tuple> inputValidator;
        private bool cellFiltersHooked;
        private bool refreshingData;

        /// <summary>
        /// Cells for which the filter is true can not be edited.
        /// </summary>
        public Func<TableViewCell, bool> ReadOnlyCellFilter
        {
            get { return readOnlyCellFilter; }
            set
            {
                readOnlyCellFilter = value;
                HookCellFilters();
            }
        }

        /// <summary>
        /// Cells for which the filter is true are drawn in the invalid cell color.
        /// </summary>
        public Func<TableViewCell, bool> InvalidCellFilter
        {
            get { return invalidCellFilter; }
            set
            {
                invalidCellFilter = value;
                HookCellFilters();
            }
        }

        /// <summary>
        /// Called before a cell is drawn; it may change the colors of the cell's style.
        /// </summary>
        public Func<TableViewCellStyle, bool> DisplayCellFilter
        {
            get { return displayCellFilter; }
            set
            {
                displayCellFilter = value;
                HookCellFilters();
            }
        }

        /// <summary>
        /// Checks a value entered in a cell before it is taken: the error text and whether the
        /// value is valid.
        /// </summary>
        public Func<TableViewCell, object, Tuple> InputValidator
        {
            get { return inputValidator; }
            set
            {
                inputValidator = value;
                HookCellFilters();
            }
        }

        /// <summary>
        /// The context menu of the rows (the table has one of its own, which views add items to).
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get { return Grid.ContextMenuStrip ?? (Grid.ContextMenuStrip = new ContextMenuStrip()); }
            set { Grid.ContextMenuStrip = value; }
        }

        /// <summary>
        /// A cell is being edited.
        /// </summary>
        public bool IsEditing
        {
            get { return Grid.IsCurrentCellInEditMode; }
        }

        /// <summary>
        /// The object shown in the focused row; null when no row has the focus.
        /// </summary>
        public object CurrentFocusedRowObject
        {
            get { return Grid.CurrentRow != null ? Grid.CurrentRow.DataBoundItem : null; }
        }

        /// <summary>
        /// Adds a column showing the member of the rows with the name; the table then shows only
        /// the columns added.
        /// </summary>
        public TableViewColumn AddColumn(string dataPropertyName, string caption)
        {
            return AddColumn(dataPropertyName, caption, false, -1);
        }

        public TableViewColumn AddColumn(string dataPropertyName, string caption, bool readOnly, int width)
        {
            HookCellFilters();
            if (Grid.AutoGenerateColumns)
            {
                Grid.AutoGenerateColumns = false;
                Grid.Columns.Clear();
            }

            var memberType = GetMemberType(dataPropertyName);
            DataGridViewColumn column = memberType == typeof(bool)
                                            ? (DataGridViewColumn) new DataGridViewCheckBoxColumn()
                                            : new DataGridViewTextBoxColumn();
            column.Name = dataPropertyName;
            column.DataPropertyName = dataPropertyName;
            column.HeaderText = caption;
            column.ReadOnly = readOnly;
            column.SortMode = AllowColumnSorting ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            if (memberType != null)
            {
                column.ValueType = memberType;
            }
            if (width > 0)
            {
                column.Width = width;
            }
            Grid.Columns.Add(column);
            return TableViewColumn.Of(column);
        }

        public TableViewColumn GetColumnByName(string name)
        {
            return Columns.FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// The value of a cell.
        /// </summary>
        public object GetCellValue(TableViewCell cell)
        {
            return GetCellValue(cell.RowIndex, cell.Column.AbsoluteIndex);
        }

        public object GetCellValue(int rowIndex, int columnIndex)
        {
            return Grid[columnIndex, rowIndex].Value;
        }

        /// <summary>
        /// The cell can not be edited (the table, its column or the read-only cell filter say so).
        /// </summary>
        public bool CellIsReadOnly(int rowIndex, ITableViewColumn column)
        {
            var tableViewColumn = column as TableViewColumn;
            return Grid.ReadOnly || column.ReadOnly ||
                   (readOnlyCellFilter != null && tableViewColumn != null && readOnlyCellFilter(new TableViewCell(rowIndex, tableViewColumn)));
        }

        /// <summary>
        /// Shows the current values of the data (after it changed without telling the table). The
        /// rows are made again meanwhile: the focused row changes only if it shows another object,
        /// and the current cell stays.
        /// </summary>
        public void RefreshData()
        {
            if (IsDisposed)
            {
                return;
            }
            var focusedRowObject = CurrentFocusedRowObject;
            var currentCell = Grid.CurrentCell != null ? Grid.CurrentCell.ColumnIndex : -1;
            refreshingData = true;
            try
            {
                var bindingSource = Data as BindingSource;
                if (bindingSource != null)
                {
                    bindingSource.ResetBindings(false);
                }
                else if (Data != null && BindingContext != null)
                {
                    var currencyManager = BindingContext[Data] as CurrencyManager;
                    if (currencyManager != null)
                    {
                        currencyManager.Refresh();
                    }
                }
                if (currentCell >= 0 && Grid.CurrentCell != null && Grid.CurrentCell.ColumnIndex != currentCell && currentCell < Grid.ColumnCount)
                {
                    Grid.CurrentCell = Grid[currentCell, Grid.CurrentCell.RowIndex];
                }
            }
            finally
            {
                refreshingData = false;
            }
            if (!ReferenceEquals(focusedRowObject, CurrentFocusedRowObject) && FocusedRowChanged != null)
            {
                FocusedRowChanged(this, EventArgs.Empty);
            }
            Grid.Refresh();
        }

        private Type GetMemberType(string name)
        {
            if (Data == null)
            {
                return null;
            }
            var property = ListBindingHelper.GetListItemProperties(Data).Find(name, false);
            return property != null ? Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType : null;
        }

        private void HookCellFilters()
        {
            if (cellFiltersHooked)
            {
                return;
            }
            cellFiltersHooked = true;
            Grid.CellFormatting += GridCellFormattingByFilters;
            Grid.CellBeginEdit += GridCellBeginEditByFilter;
            Grid.CellValidating += GridCellValidatingByInputValidator;
        }

        private void GridCellFormattingByFilters(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var cell = new TableViewCell(e.RowIndex, TableViewColumn.Of(Grid.Columns[e.ColumnIndex]));
            if (readOnlyCellFilter != null && !ReadOnlyCellBackColor.IsEmpty && readOnlyCellFilter(cell))
            {
                e.CellStyle.BackColor = ReadOnlyCellBackColor;
                e.CellStyle.ForeColor = ReadOnlyCellForeColor;
            }
            if (invalidCellFilter != null && !InvalidCellBackgroundColor.IsEmpty && invalidCellFilter(cell))
            {
                e.CellStyle.BackColor = InvalidCellBackgroundColor;
            }
            if (displayCellFilter != null)
            {
                var style = new TableViewCellStyle(e.RowIndex, cell.Column, e.CellStyle.BackColor, e.CellStyle.ForeColor);
                if (displayCellFilter(style))
                {
                    e.CellStyle.BackColor = style.BackColor;
                    e.CellStyle.ForeColor = style.ForeColor;
                }
            }
        }

        private void GridCellBeginEditByFilter(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (readOnlyCellFilter != null && e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                readOnlyCellFilter(new TableViewCell(e.RowIndex, TableViewColumn.Of(Grid.Columns[e.ColumnIndex]))))
            {
                e.Cancel = true;
            }
        }

        private void GridCellValidatingByInputValidator(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (inputValidator == null || e.RowIndex < 0 || e.ColumnIndex < 0 || !Grid.IsCurrentCellInEditMode)
            {
                return;
            }
            var column = Grid.Columns[e.ColumnIndex];
            object value = e.FormattedValue;
            var text = value as string;
            if (text != null && column.ValueType != null && column.ValueType != typeof(string) && column.ValueType != typeof(object))
            {
                try
                {
                    value = TypeDescriptor.GetConverter(column.ValueType).ConvertFromString(null, CultureInfo.CurrentCulture, text);
                }
                catch (Exception)
                {
                    // left as text: the validator sees what was typed
                }
            }
            var result = inputValidator(new TableViewCell(e.RowIndex, TableViewColumn.Of(column)), value);
            var valid = result == null || result.Second;
            Grid.Rows[e.RowIndex].ErrorText = valid ? "" : result.First;
            e.Cancel = !valid;
        }
    }
}
