using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Controls.Swf.Table
{
    public enum TableViewPasteBehaviourOptions
    {
        /// <summary>
        /// Pasted lines whose keys are in no row are left out.
        /// </summary>
        SkipRowsWithNewKeys,

        /// <summary>
        /// Pasted lines whose keys are in no row are added as new rows.
        /// </summary>
        CreateRowsIfPasteDataContainsNewKeys,

        /// <summary>
        /// Pasted lines are repeated over the selected cells.
        /// </summary>
        ExpandSelection
    }

    /// <summary>
    /// Pastes text (lines of tab separated values) into a table view.
    /// </summary>
    public interface ITableViewPasteController
    {
        TableViewPasteBehaviourOptions PasteBehaviour { get; set; }

        void PasteLines(IEnumerable<string> lines);
    }

    /// <summary>
    /// Pastes lines into the rows with the same values in the argument (key) columns; the other
    /// values of a line go into the other columns of that row.
    /// </summary>
    public class TableViewArgumentBasedPasteController : ITableViewPasteController
    {
        private readonly TableView tableView;
        private readonly IList<int> argumentColumns;

        public TableViewArgumentBasedPasteController(TableView tableView, IList<int> argumentColumns)
        {
            this.tableView = tableView;
            this.argumentColumns = argumentColumns;
        }

        public TableViewPasteBehaviourOptions PasteBehaviour { get; set; }

        public void PasteLines(IEnumerable<string> lines)
        {
            foreach (var line in lines.Where(l => l.Trim().Length > 0))
            {
                var values = line.TrimEnd('\r').Split('\t');
                var matchingRows = Enumerable.Range(0, tableView.RowCount)
                                             .Where(r => argumentColumns.All(c => c < values.Length && tableView.GetCellText(r, c) == values[c]));
                var rowIndex = matchingRows.Select(r => (int?) r).FirstOrDefault() ?? -1;
                var newRow = rowIndex < 0;
                if (newRow)
                {
                    if (PasteBehaviour != TableViewPasteBehaviourOptions.CreateRowsIfPasteDataContainsNewKeys)
                    {
                        continue;
                    }
                    rowIndex = tableView.AddNewRow();
                }
                for (var column = 0; column < values.Length && column < tableView.Columns.Count; column++)
                {
                    if (newRow || !argumentColumns.Contains(column))
                    {
                        tableView.SetCellText(rowIndex, column, values[column]);
                    }
                }
            }
        }
    }
}
