namespace ObraZo.Controls
{
    /// <summary>
    /// A column of a table view.
    /// </summary>
    public interface ITableViewColumn
    {
        /// <summary>
        /// The name of the member of the rows the column shows.
        /// </summary>
        string Name { get; }

        string Caption { get; set; }

        bool Visible { get; set; }

        bool ReadOnly { get; set; }

        /// <summary>
        /// Index of the column among all columns of the table (visible or not).
        /// </summary>
        int AbsoluteIndex { get; }

        /// <summary>
        /// Place of the column among the columns shown.
        /// </summary>
        int DisplayIndex { get; set; }
    }
}
