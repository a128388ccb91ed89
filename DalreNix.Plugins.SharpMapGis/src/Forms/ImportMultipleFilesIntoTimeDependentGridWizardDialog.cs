/*
 * Runs a two-page import wizard: the user checks raster files in a file tree, and the dialog turns
 * the checked files into a list of file-and-time entries. Each entry gets a time one step later
 * than the one before. The same list backs the editable Times page and is handed to whatever
 * importer is assigned. When the dialog closes, the last entry's file path is saved in the user
 * settings so the tree can reopen there next time.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.ImportExport;

namespace DalreNix.Plugins.SharpMapGis.Forms
{
    public class ImportMultipleFilesIntoTimeDependentGridWizardDialog : WizardDialog
    {
        /// <summary>
        /// The one list shared by the Times page, the importer and the close handler, so edits made
        /// on any of them are visible to the others.
        /// </summary>
        private IEventedList<FileAndTimeEntry> entries = new EventedList<FileAndTimeEntry>();
        private TimeDependentGridFileImporter importer;
        private FileSystemTreeView selectFilesPage;
        private ApplicationSettingsBase userSettings;

        public ImportMultipleFilesIntoTimeDependentGridWizardDialog()
        {
            Title = "Import";
            WelcomeMessage = "This wizard is used to import multiple raster files as a time-dependent grid.";
            FinishedPageMessage = "Press Finish to import selected files into time-dependent grid.";
            selectFilesPage = new FileSystemTreeView();

            // The Times page is bound to the same list the check handler rebuilds, so it shows
            // every change made on the first page.
            var entriesPage = new FilesAndTimesTableView {Data = entries};

            var currentTime = new DateTime(2009, 01, 01);
            // One hour between consecutive files, with no day, minute or second part.
            var timeStep = new TimeSpan(0, 01, 00, 0);

            // Every check change clears the list and rebuilds it from all checked files, so times
            // edited by hand on the Times page are lost. For example, three checked files get the
            // start time, start plus one hour, and start plus two hours, in the order
            // SelectedFiles returns them.
            selectFilesPage.AfterCheck += delegate
                                              {
                                                  entries.Clear();
                                                  var time = currentTime;
                                                  foreach (var file in selectFilesPage.SelectedFiles)
                                                  {
                                                      entries.Add(new FileAndTimeEntry
                                                                      {FilePath = file.FullName, Time = time});
                                                      time += timeStep;
                                                  }
                                              };

            AddPage(selectFilesPage, "Input Files", "Files to be imported into the destination time-dependent grid.");
            AddPage(entriesPage, "Times", "Define times for all input grids");

            Closing += ImportMultipleFilesIntoTimeDependentGridWizardDialog_Closing;
        }

        public IEventedList<FileAndTimeEntry> FileAndTimeEntries
        {
            get { return entries; }
        }

        /// <summary>
        /// The wizard's generic data slot carries the importer, so a value set here must be a
        /// TimeDependentGridFileImporter or the cast throws.
        /// </summary>
        public override object Data
        {
            get { return Importer; }
            set { Importer = (TimeDependentGridFileImporter) value; }
        }

        public TimeDependentGridFileImporter Importer
        {
            get { return importer; }
            set
            {
                importer = value;
                // Gives the importer the dialog's entry list, so the files and times chosen in the
                // wizard are its input.
                importer.InputFilesAndTimes = entries;
            }
        }

        public ApplicationSettingsBase UserSettings
        {
            set
            {
                userSettings = value;
                // Opens the file tree at the path that the close handler saved on an earlier run.
                selectFilesPage.ExpandTo(userSettings["lastVisitedPath"].ToString());
            }
            get { return userSettings; }
        }

        private void ImportMultipleFilesIntoTimeDependentGridWizardDialog_Closing(object sender,
                                                                                  CancelEventArgs e)
        {
            // Nothing is saved when no settings were given or no file was checked.
            if (userSettings != null && entries.Count > 0)
            {
                userSettings["lastVisitedPath"] = entries[entries.Count - 1].FilePath;
            }
        }
    }
}
