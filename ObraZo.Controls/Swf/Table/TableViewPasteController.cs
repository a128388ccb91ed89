using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// The paste controller a table view has unless given another: pastes lines of tab separated
    /// values into the cells from the top left selected cell on (rows added where the data allows
    /// and the behaviour asks for it); with ExpandSelection, a block smaller than the selection is
    /// repeated over the selected cells.
    /// </summary>
    public class TableViewPasteController : ITableViewPasteController
    {
        private readonly TableView tableView;

        public TableViewPasteController(TableView tableView)
        {
            this.tableView = tableView;
        }

        public TableViewPasteBehaviourOptions PasteBehaviour { get; set; }

        public void PasteLines(IEnumerable<string> lines)
        {
            var values = lines.Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList();
            var selected = tableView.SelectedCells;
            if (values.Count == 0 || selected.Count == 0)
            {
                return;
            }

            var top = selected.Min(c => c.RowIndex);
            var left = selected.Min(c => c.ColumnIndex);
            var rows = values.Count;
            var columns = values.Max(v => v.Length);
            if (PasteBehaviour == TableViewPasteBehaviourOptions.ExpandSelection)
            {
                rows = System.Math.Max(rows, selected.Max(c => c.RowIndex) - top + 1);
                columns = System.Math.Max(columns, selected.Max(c => c.ColumnIndex) - left + 1);
            }

            for (var row = 0; row < rows; row++)
            {
                var rowIndex = top + row;
                if (rowIndex >= tableView.RowCount)
                {
                    if (PasteBehaviour != TableViewPasteBehaviourOptions.CreateRowsIfPasteDataContainsNewKeys)
                    {
                        return;
                    }
                    rowIndex = tableView.AddNewRow();
                }
                var line = values[row % values.Count];
                for (var column = 0; column < columns && left + column < tableView.Columns.Count; column++)
                {
                    tableView.SetCellText(rowIndex, left + column, line[column % line.Length]);
                }
            }
        }
    }
}
