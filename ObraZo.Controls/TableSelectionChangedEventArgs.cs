using System;
using System.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// The cells selected in a table after its selection changed.
    /// </summary>
    public class TableSelectionChangedEventArgs : EventArgs
    {
        public TableSelectionChangedEventArgs(IList<TableCell> cells)
        {
            Cells = cells;
        }

        public IList<TableCell> Cells { get; private set; }
    }

    /// <summary>
    /// A cell of a table by its row and column.
    /// </summary>
    public class TableCell
    {
        public TableCell(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; private set; }

        public int ColumnIndex { get; private set; }
    }
}
