/*
 * A formatter that sets up a TableView for a WFDNetwork and later cleans it up again. RefreshTable
 * is a callback that the owner assigns so the formatter can have the table reloaded.
 */
using System;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    public interface INetworkDataTableFormatter
    {
        // On update refresh the table with data
        Action RefreshTable { get; set; }

        void PrepareTable(TableView tableView, WFDNetwork wfdNetwork);

        void CleanUpTable(TableView tableView, WFDNetwork wfdNetwork);
    }
}
