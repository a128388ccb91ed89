namespace ObraZo.Controls
{
    /// <summary>
    /// A view showing its data as rows and columns.
    /// </summary>
    public interface ITableView : IView
    {
        int RowCount { get; }

        /// <summary>
        /// Sizes the columns to their contents (and headers).
        /// </summary>
        void BestFitColumns(bool useOnlyFirstWordOfHeader = true);

        /// <summary>
        /// The rows with a selected cell.
        /// </summary>
        int[] SelectedRowsIndices { get; }

        /// <summary>
        /// The index in the data of the item shown in the row.
        /// </summary>
        int GetDataSourceIndexByRowIndex(int rowIndex);
    }
}
