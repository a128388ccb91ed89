namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// Editing, order, format and tool tip of a column of a table view.
    /// </summary>
    public partial class TableViewColumn : ITableViewColumn
    {
        public bool ReadOnly
        {
            get { return GridColumn.ReadOnly; }
            set { GridColumn.ReadOnly = value; }
        }

        public int AbsoluteIndex
        {
            get { return GridColumn.Index; }
        }

        public int DisplayIndex
        {
            get { return GridColumn.DisplayIndex; }
            set { GridColumn.DisplayIndex = value; }
        }

        /// <summary>
        /// Format string of the values (e.g. "N2"), as for string.Format.
        /// </summary>
        public string DisplayFormat
        {
            get { return GridColumn.DefaultCellStyle.Format; }
            set { GridColumn.DefaultCellStyle.Format = value; }
        }

        public string ToolTip
        {
            get { return GridColumn.ToolTipText; }
            set { GridColumn.ToolTipText = value; }
        }

        public int Width
        {
            get { return GridColumn.Width; }
            set { GridColumn.Width = value; }
        }
    }
}
