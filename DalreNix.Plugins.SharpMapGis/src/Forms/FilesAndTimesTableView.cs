/*
 * Shows a list of files with their times in a table and keeps the table in step with the list.
 * Setting Data moves the change subscription from the old list to the new one, and every change of
 * the list rebuilds the table's data from it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.ImportExport;

namespace DalreNix.Plugins.SharpMapGis.Forms
{
    /// <summary>
    /// The files to import and the time of each, in a table where the times are edited.
    /// </summary>
    public class FilesAndTimesTableView : UserControl
    {
        private readonly TableView tableView;
        private IEventedList<FileAndTimeEntry> entries;

        public FilesAndTimesTableView()
        {
            tableView = new TableView { Dock = DockStyle.Fill };
            Controls.Add(tableView);
        }

        public TableView TableView
        {
            get { return tableView; }
        }

        public IEventedList<FileAndTimeEntry> Data
        {
            get { return entries; }
            set
            {
                // Unsubscribing first keeps an old list from refreshing this view after it has
                // been replaced.
                if (entries != null)
                {
                    entries.CollectionChanged -= EntriesCollectionChanged;
                }
                entries = value;
                if (entries != null)
                {
                    entries.CollectionChanged += EntriesCollectionChanged;
                }
                ShowEntries();
            }
        }

        private void EntriesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            ShowEntries();
        }

        private void ShowEntries()
        {
            // A fresh BindingList is handed to the table on each call, so the table rebinds and
            // shows added or removed entries; a null list clears the table.
            tableView.Data = entries == null ? null : new BindingList<FileAndTimeEntry>(entries);
        }
    }
}
