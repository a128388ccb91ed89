using System.Drawing;

namespace ObraZo.Controls
{
    /// <summary>
    /// A cell of a table view: its row and column.
    /// </summary>
    public class TableViewCell
    {
        public TableViewCell(int rowIndex, ITableViewColumn column)
        {
            RowIndex = rowIndex;
            Column = column;
        }

        public int RowIndex { get; private set; }

        public ITableViewColumn Column { get; private set; }
    }

    /// <summary>
    /// How a cell of a table view is drawn; a display cell filter may change its colors.
    /// </summary>
    public class TableViewCellStyle
    {
        public TableViewCellStyle(int rowIndex, ITableViewColumn column, Color backColor, Color foreColor)
        {
            RowIndex = rowIndex;
            Column = column;
            BackColor = backColor;
            ForeColor = foreColor;
        }

        public int RowIndex { get; private set; }

        public ITableViewColumn Column { get; private set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }
    }
}
