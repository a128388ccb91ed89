using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Editors;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// Columns, selection, editing, validation of rows and pasting of the table view.
    /// </summary>
    public partial class TableView : ITableView, ISupportInitialize
    {
        private const string NewRowText = "Click here to add a new row";

        private bool showRowNumbers;
        private bool allowColumnSorting = true;
        private int headerHeight = -1;
        private int rowHeight = -1;
        private readonly Dictionary<int, string> rowErrors = new Dictionary<int, string>();
        private ITableViewPasteController pasteController;

        public event EventHandler<TableSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler FocusedRowChanged;

        /// <summary>
        /// A cell value was changed by the user.
        /// </summary>
        public event EventHandler CellChanged;

        #region Settings

        /// <summary>
        /// Columns are made for the members of the data when it is set; switched off, the columns
        /// made so far are kept (with their settings) when the table binds its data again.
        /// </summary>
        public bool AutoGenerateColumns
        {
            get { return Grid.AutoGenerateColumns; }
            set
            {
                if (!value)
                {
                    KeepGeneratedColumns();
                }
                Grid.AutoGenerateColumns = value;
            }
        }

        /// <summary>
        /// Rows may be added: a click on the new-row line below the rows adds one (where the data
        /// can add rows), as does pasting rows with new keys. The line is the table's own: the
        /// grid's new row fails under Mono on bound data.
        /// </summary>
        public bool AllowAddNewRow { get; set; }

        public bool AllowDeleteRow
        {
            get { return Grid.AllowUserToDeleteRows; }
            set { Grid.AllowUserToDeleteRows = value; }
        }

        public bool AllowColumnSorting
        {
            get { return allowColumnSorting; }
            set { allowColumnSorting = value; }
        }

        public bool ReadOnly
        {
            get { return Grid.ReadOnly; }
            set { Grid.ReadOnly = value; }
        }

        public bool MultiSelect
        {
            get { return Grid.MultiSelect; }
            set { Grid.MultiSelect = value; }
        }

        /// <summary>
        /// Selecting a cell selects its whole row.
        /// </summary>
        public bool RowSelect
        {
            get { return Grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect; }
            set { Grid.SelectionMode = value ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect; }
        }

        public bool AutoSizeRows
        {
            get { return Grid.AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None; }
            set { Grid.AutoSizeRowsMode = value ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None; }
        }

        /// <summary>
        /// The columns fill the width of the table.
        /// </summary>
        public bool ColumnAutoWidth
        {
            get { return Grid.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill; }
            set { Grid.AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
        }

        /// <summary>
        /// Height of the header; -1 for the default.
        /// </summary>
        public int HeaderHeigth
        {
            get { return headerHeight; }
            set
            {
                headerHeight = value;
                if (value > 0)
                {
                    Grid.ColumnHeadersHeight = value;
                }
            }
        }

        /// <summary>
        /// Height of the rows; -1 for the default.
        /// </summary>
        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                rowHeight = value;
                if (value > 0)
                {
                    Grid.RowTemplate.Height = value;
                }
            }
        }

        public bool ShowRowNumbers
        {
            get { return showRowNumbers; }
            set
            {
                showRowNumbers = value;
                Grid.RowHeadersVisible = value;
            }
        }

        public bool UseCenteredHeaderText
        {
            get { return Grid.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter; }
            set { Grid.ColumnHeadersDefaultCellStyle.Alignment = value ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft; }
        }

        public bool IncludeHeadersOnCopy
        {
            get { return Grid.ClipboardCopyMode == DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText; }
            set { Grid.ClipboardCopyMode = value ? DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText : DataGridViewClipboardCopyMode.EnableWithoutHeaderText; }
        }

        public Color ReadOnlyCellBackColor { get; set; }

        public Color ReadOnlyCellForeColor { get; set; }

        /// <summary>
        /// Back color of the cell a row validator finds in error.
        /// </summary>
        public Color InvalidCellBackgroundColor { get; set; }

        /// <summary>
        /// Settings of the designer that this table does not offer (filtering and pinning of
        /// columns, edit buttons, editing several cells at once, an import/export toolbar, ending
        /// the edit on Enter); kept so the designer files of the views load.
        /// </summary>
        public bool AllowColumnFiltering { get; set; }

        public bool AllowColumnPinning { get; set; }

        public bool EditButtons { get; set; }

        public bool MultipleCellEdit { get; set; }

        public bool ShowImportExportToolbar { get; set; }

        public bool IsEndEditOnEnterKey { get; set; }

        /// <summary>
        /// Checks the values of a row (its index and values) before the row is left.
        /// </summary>
        public Func<int, object[], IRowValidationResult> RowValidator { get; set; }

        /// <summary>
        /// Pastes the clipboard (Ctrl+V) into the table; unless set, at the selected cells.
        /// </summary>
        public ITableViewPasteController PasteController
        {
            get { return pasteController ?? (pasteController = new TableViewPasteController(this)); }
            set { pasteController = value; }
        }

        #endregion

        public IList<TableViewColumn> Columns
        {
            get { return new TableViewColumnCollection(Grid); }
        }

        public IList<TableCell> SelectedCells
        {
            get { return Grid.SelectedCells.Cast<DataGridViewCell>().Select(c => new TableCell(c.RowIndex, c.ColumnIndex)).ToList(); }
        }

        /// <summary>
        /// The rows with a selected cell.
        /// </summary>
        public int[] SelectedRowsIndices
        {
            get { return Grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(i => i).ToArray(); }
        }

        public int FocusedRowIndex
        {
            get { return Grid.CurrentCell != null ? Grid.CurrentCell.RowIndex : -1; }
            set
            {
                if (value < 0 || value >= Grid.RowCount)
                {
                    return;
                }
                var column = Grid.CurrentCell != null ? Grid.CurrentCell.ColumnIndex : Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Index).FirstOrDefault();
                Grid.CurrentCell = Grid[column, value];
            }
        }

        /// <summary>
        /// The rows show the items of the data source in their order (the table does not sort
        /// lists that cannot sort themselves), so a row index is the index in the data source.
        /// </summary>
        public int GetDataSourceIndexByRowIndex(int rowIndex)
        {
            // no row (e.g. no focused row): int.MinValue
            return rowIndex < 0 || rowIndex >= Grid.RowCount ? int.MinValue : rowIndex;
        }

        public int GetRowIndexByDataSourceIndex(int dataSourceIndex)
        {
            return dataSourceIndex;
        }

        public void ClearSelection()
        {
            Grid.ClearSelection();
        }

        public void SelectRows(int[] rowIndices, bool clearOldSelection = true)
        {
            if (clearOldSelection)
            {
                Grid.ClearSelection();
            }
            foreach (var index in rowIndices.Where(i => i >= 0 && i < Grid.RowCount))
            {
                foreach (DataGridViewCell cell in Grid.Rows[index].Cells)
                {
                    cell.Selected = true;
                }
            }
        }

        /// <summary>
        /// Redraws the table with the current values of its data, once the pending events are
        /// handled.
        /// </summary>
        public void ScheduleRefresh()
        {
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new Action(Grid.Refresh));
            }
        }

        public void BestFitColumns(bool useOnlyFirstWordOfHeader = true)
        {
            Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// The text shown in a cell.
        /// </summary>
        public string GetCellText(int rowIndex, int columnIndex)
        {
            var cell = Grid[columnIndex, rowIndex];
            return Format(TableViewColumn.Of(Grid.Columns[columnIndex]), cell.Value) ?? Convert.ToString(cell.FormattedValue, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Sets the value of a cell from its text: an item of the column's combo box editor, else
        /// the text converted to the type of the column. An edit going on is ended first.
        /// </summary>
        public void SetCellText(int rowIndex, int columnIndex, string text)
        {
            Grid.EndEdit();
            Grid[columnIndex, rowIndex].Value = Parse(Grid.Columns[columnIndex], text);
            Grid.EndEdit();
        }

        /// <summary>
        /// Adds a row to the data source (a binding list); its index.
        /// </summary>
        public int AddNewRow()
        {
            var bindingList = Data as IBindingList;
            if (bindingList == null)
            {
                throw new InvalidOperationException("Rows can only be added to a binding list");
            }
            bindingList.AddNew();
            var cancelAddNew = bindingList as ICancelAddNew;
            if (cancelAddNew != null)
            {
                cancelAddNew.EndNew(bindingList.Count - 1);
            }
            return bindingList.Count - 1;
        }

        private bool CanAddNewRow
        {
            get
            {
                var bindingList = Data as IBindingList;
                return AllowAddNewRow && !ReadOnly && bindingList != null && bindingList.AllowNew;
            }
        }

        /// <summary>
        /// The new-row line, below the last row; empty while the last row is scrolled out of view.
        /// </summary>
        private Rectangle GetNewRowLineBounds()
        {
            var top = Grid.ColumnHeadersVisible ? Grid.ColumnHeadersHeight : 0;
            if (Grid.RowCount > 0)
            {
                var lastRow = Grid.GetRowDisplayRectangle(Grid.RowCount - 1, false);
                if (lastRow.Height == 0)
                {
                    return Rectangle.Empty;
                }
                top = lastRow.Bottom;
            }
            return new Rectangle(0, top, Grid.ClientSize.Width, Grid.RowTemplate.Height);
        }

        private void GridPaintNewRowLine(object sender, PaintEventArgs e)
        {
            if (CanAddNewRow)
            {
                TextRenderer.DrawText(e.Graphics, NewRowText, Font, GetNewRowLineBounds(), SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        /// <summary>
        /// A click on the new-row line adds a row and edits its first editable cell.
        /// </summary>
        private void GridMouseClickNewRowLine(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !CanAddNewRow || !GetNewRowLineBounds().Contains(e.Location) || !Grid.EndEdit())
            {
                return;
            }
            var rowIndex = GetRowIndexByDataSourceIndex(AddNewRow());
            var column = Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && !c.ReadOnly).OrderBy(c => c.DisplayIndex).FirstOrDefault();
            if (column != null && rowIndex < Grid.RowCount)
            {
                Grid.CurrentCell = Grid[column.Index, rowIndex];
                Grid.BeginEdit(true);
            }
        }

        /// <summary>
        /// Replaces the columns bound to the data by columns of the table's own, which binding the
        /// data again (when the table is put on a form) leaves in place.
        /// </summary>
        private void KeepGeneratedColumns()
        {
            foreach (var column in Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.IsDataBound).ToList())
            {
                TableViewColumn.Replace(column, column is DataGridViewCheckBoxColumn ? (DataGridViewColumn) new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn());
            }
        }

        private DataGridView Grid
        {
            get { return dataGridView; }
        }

        private void InitializeGridEvents()
        {
            dataGridView.SelectionChanged += (s, e) =>
                                                 {
                                                     if (SelectionChanged != null)
                                                     {
                                                         SelectionChanged(this, new TableSelectionChangedEventArgs(SelectedCells));
                                                     }
                                                 };
            dataGridView.CurrentCellChanged += (s, e) =>
                                                   {
                                                       if (FocusedRowChanged != null && !refreshingData)
                                                       {
                                                           FocusedRowChanged(this, EventArgs.Empty);
                                                       }
                                                   };
            dataGridView.CellValueChanged += (s, e) =>
                                                 {
                                                     if (CellChanged != null)
                                                     {
                                                         CellChanged(this, EventArgs.Empty);
                                                     }
                                                 };
            dataGridView.DataBindingComplete += (s, e) =>
                                                    {
                                                        foreach (var column in dataGridView.Columns.Cast<DataGridViewColumn>().ToList())
                                                        {
                                                            column.SortMode = AllowColumnSorting ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                                                            if (column.ValueType == null && !string.IsNullOrEmpty(column.DataPropertyName))
                                                            {
                                                                SetMemberType(column);
                                                            }
                                                        }
                                                    };
            dataGridView.CellFormatting += GridCellFormatting;
            dataGridView.CellParsing += GridCellParsing;
            dataGridView.RowValidating += GridRowValidating;
            dataGridView.RowPostPaint += GridRowPostPaint;
            dataGridView.KeyDown += GridKeyDown;
            dataGridView.Paint += GridPaintNewRowLine;
            dataGridView.MouseClick += GridMouseClickNewRowLine;
            dataGridView.DataError += (s, e) => e.ThrowException = false;
        }

        /// <summary>
        /// A column added before its data gets the type of the member it shows, so typed values
        /// are converted to it; a yes/no member is shown by check boxes.
        /// </summary>
        private void SetMemberType(DataGridViewColumn column)
        {
            column.ValueType = GetMemberType(column.DataPropertyName);
            if (column.ValueType == typeof(bool) && column is DataGridViewTextBoxColumn)
            {
                TableViewColumn.Replace(column, new DataGridViewCheckBoxColumn { ValueType = typeof(bool) });
            }
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var text = Format(TableViewColumn.Of(dataGridView.Columns[e.ColumnIndex]), e.Value);
            if (text != null)
            {
                e.Value = text;
                e.FormattingApplied = true;
            }
            if ((dataGridView.ReadOnly || dataGridView.Columns[e.ColumnIndex].ReadOnly) && !ReadOnlyCellBackColor.IsEmpty)
            {
                e.CellStyle.BackColor = ReadOnlyCellBackColor;
                e.CellStyle.ForeColor = ReadOnlyCellForeColor;
            }
            string error;
            if (rowErrors.TryGetValue(e.RowIndex, out error) && error != null && !InvalidCellBackgroundColor.IsEmpty)
            {
                e.CellStyle.BackColor = InvalidCellBackgroundColor;
            }
        }

        private void GridCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            var comboBoxEditor = TableViewColumn.Of(dataGridView.Columns[e.ColumnIndex]).Editor as ComboBoxTypeEditor;
            if (comboBoxEditor == null)
            {
                return;
            }
            var item = comboBoxEditor.GetItem(Convert.ToString(e.Value));
            if (item != null || comboBoxEditor.ItemsMandatory)
            {
                e.Value = item;
                e.ParsingApplied = true;
            }
        }

        private void GridRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (RowValidator == null || e.RowIndex < 0 || e.RowIndex >= dataGridView.RowCount || dataGridView.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }
            var values = dataGridView.Rows[e.RowIndex].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
            var result = RowValidator(e.RowIndex, values);
            var row = dataGridView.Rows[e.RowIndex];
            row.ErrorText = result != null && !result.Valid ? result.ErrorText : "";
            rowErrors[e.RowIndex] = result != null && !result.Valid ? result.ErrorText : null;
            e.Cancel = result != null && !result.Valid;
        }

        private void GridRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (!showRowNumbers)
            {
                return;
            }
            var bounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dataGridView.RowHeadersWidth, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(CultureInfo.CurrentCulture), dataGridView.RowHeadersDefaultCellStyle.Font ?? Font,
                                  bounds, dataGridView.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        private void GridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V && PasteController != null && !ReadOnly && Clipboard.ContainsText())
            {
                PasteController.PasteLines(Clipboard.GetText().Split('\n'));
                e.Handled = true;
            }
            // Selected cells select no rows of the grid, so Delete removes the rows of the selected cells.
            var bindingList = Data as IBindingList;
            if (e.KeyCode == Keys.Delete && AllowDeleteRow && !ReadOnly && !RowSelect && bindingList != null && bindingList.AllowRemove)
            {
                foreach (var item in SelectedRowsIndices.Select(i => Grid.Rows[i].DataBoundItem).ToList())
                {
                    bindingList.Remove(item);
                }
                e.Handled = true;
            }
        }

        private static string Format(TableViewColumn column, object value)
        {
            var comboBoxEditor = column.Editor as ComboBoxTypeEditor;
            if (column.CustomFormatter != null && value != null)
            {
                return column.CustomFormatter.Format(null, value, CultureInfo.CurrentCulture);
            }
            return comboBoxEditor != null ? comboBoxEditor.Format(value) : null;
        }

        private static object Parse(DataGridViewColumn column, string text)
        {
            var comboBoxEditor = TableViewColumn.Of(column).Editor as ComboBoxTypeEditor;
            if (comboBoxEditor != null)
            {
                return comboBoxEditor.GetItem(text);
            }
            var valueType = column.ValueType;
            if (valueType == null || valueType == typeof(string) || valueType == typeof(object))
            {
                return text;
            }
            return TypeDescriptor.GetConverter(valueType).ConvertFromString(null, CultureInfo.CurrentCulture, text);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
