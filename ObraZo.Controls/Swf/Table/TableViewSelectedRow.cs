using System;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// The selected (focused) row of a table view as views showing the rows of a list follow it.
    /// </summary>
    public partial class TableView
    {
        private EventHandler<SelectedRowChangedEventArgs> selectedRowChanged;
        private bool followsFocusedRow;

        /// <summary>
        /// Raised when another row got the focus.
        /// </summary>
        public event EventHandler<SelectedRowChangedEventArgs> SelectedRowChanged
        {
            add
            {
                selectedRowChanged += value;
                if (!followsFocusedRow)
                {
                    FocusedRowChanged += OnFocusedRowChanged;
                    followsFocusedRow = true;
                }
            }
            remove { selectedRowChanged -= value; }
        }

        public int ColumnCount
        {
            get { return Columns.Count; }
        }

        /// <summary>
        /// The index of the focused row as shown (-1 when none); setting it focuses and selects that row.
        /// </summary>
        public int SelectedDisplayRowIndex
        {
            get { return FocusedRowIndex; }
            set
            {
                FocusedRowIndex = value;
                SelectRow(value, true);
            }
        }

        private void OnFocusedRowChanged(object sender, EventArgs e)
        {
            if (selectedRowChanged != null)
            {
                selectedRowChanged(this, new SelectedRowChangedEventArgs(FocusedRowIndex));
            }
        }
    }

    public class SelectedRowChangedEventArgs : EventArgs
    {
        public SelectedRowChangedEventArgs(int index)
        {
            Index = index;
        }

        /// <summary>
        /// The index of the row as shown.
        /// </summary>
        public int Index { get; private set; }
    }
}
