/*
 * Imports into the selection and exports the selection, both in the same way. The registered
 * importers or exporters are filtered by what is selected, and SelectItem picks one. ShowDialogFor
 * then lets a registered Form set it up; when there is no such Form, a file dialog gives the path.
 * The work itself runs last, and failures are logged rather than thrown. Imported results that are
 * not written into the selected item are added to the target folder as project items and selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Gui
{
    /// <summary>
    /// File import into the selected folder and export of the selected item, with the registered
    /// importers and exporters. A dialog registered as view of the importer or exporter (a wizard)
    /// sets it up; else the file is chosen in a file dialog.
    /// </summary>
    public class GuiImportExportHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GuiImportExportHandler));

        private readonly IGui gui;

        public GuiImportExportHandler(IGui gui)
        {
            this.gui = gui;
        }

        /// <summary>
        /// Imports into the selected data item (with an importer of its kind of data) or folder (the
        /// folder of the selected data item, or the project's top level); the importers offered at
        /// the top level are those that allow it.
        /// </summary>
        public void ImportToSelection()
        {
            var project = gui.Application.Project;
            var folder = gui.Selection as Folder;
            var dataItem = gui.Selection as IDataItem;
            if (folder == null && dataItem != null)
            {
                folder = dataItem.Owner as Folder;
            }
            folder = folder ?? project.RootFolder;
            // A data item selected directly in the top-level folder has that folder as its owner,
            // so it also counts as top level.
            var rootLevel = folder == project.RootFolder;

            // an importer of the selected item's kind of data imports into that item
            var targetValue = dataItem != null ? dataItem.Value : null;
            // This is true only when a data item with a non-null value is selected, one of the
            // importer's supported types fits that value and the importer accepts it.
            Func<IFileImporter, bool> importsIntoItem = i => targetValue != null && i.SupportedItemTypes.Any(t => t.IsInstanceOfType(targetValue)) && i.CanImportOn(targetValue);

            // && binds tighter than ||, so an importer into the item is always offered; an
            // importer into the folder is offered at top level only when it allows it.
            var importers = gui.Application.FileImporters.Where(i => importsIntoItem(i) || i.CanImportOn(folder) && (!rootLevel || i.CanImportOnRootLevel)).Cast<object>().ToList();
            var importer = (IFileImporter) SelectItem("Import", importers, i => ((IFileImporter) i).Name);
            if (importer == null)
            {
                return;
            }

            // the dialog of a wrapped importer sets up the importer that does the work
            var wrapper = importer as IWrapper<IFileImporter>;
            string path = null;
            // path stays null when a dialog set up the importer, and ImportItem then gets no file
            // path.
            bool? configured = ShowDialogFor(wrapper != null ? wrapper.Source : importer);
            if (configured == false)
            {
                return;
            }
            // null means no dialog is registered, so the file comes from a file dialog with the
            // importer's filter instead.
            if (configured == null)
            {
                using (var fileDialog = new OpenFileDialog { Filter = importer.FileFilter, Title = importer.Name })
                {
                    if (fileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    path = fileDialog.FileName;
                }
            }

            importer.TargetDataDirectory = gui.Application.ProjectDataDirectory;
            // This is checked again for the chosen importer, because it may have been offered for
            // the folder rather than for the item.
            var target = importsIntoItem(importer) ? targetValue : folder;
            object item;
            try
            {
                item = importer.ImportItem(path, target);
            }
            catch (Exception exception)
            {
                log.Error(string.Format("{0} failed: {1}", importer.Name, exception.Message), exception);
                return;
            }
            if (item == null)
            {
                log.ErrorFormat("Nothing was imported by {0}", importer.Name);
                return;
            }

            // The importer filled the selected item's existing value itself, so nothing is added
            // to the folder.
            if (ReferenceEquals(item, targetValue))
            {
                log.InfoFormat("Imported into {0}", dataItem.Name);
                return;
            }

            // A project item or a non-enumerable result is one item, and any other enumerable is
            // split; for example, a list of three values becomes three new data items.
            var items = item is IProjectItem || !(item is IEnumerable) ? new[] { item } : ((IEnumerable) item).Cast<object>().ToArray();
            foreach (var value in items)
            {
                var projectItem = value as IProjectItem ?? new DataItem(value, value is INameable ? ((INameable) value).Name : Path.GetFileNameWithoutExtension(path));
                folder.Add(projectItem);
                // The selection moves with each addition, so the last imported item ends up
                // selected.
                gui.Selection = projectItem;
                log.InfoFormat("Imported {0} into {1}", projectItem.Name, folder.Name);
            }
        }

        /// <summary>
        /// Exports the selected item (or the value of the selected data item).
        /// </summary>
        public void ExportSelection()
        {
            var item = gui.Selection;
            var dataItem = item as IDataItem;
            var value = dataItem != null ? dataItem.Value : item;
            if (item == null)
            {
                return;
            }

            // An exporter is offered when one of its source types fits either the value or the
            // selected item itself, and it accepts the value.
            var exporters = gui.Application.FileExporters.Where(e => e.SourceTypes().Any(t => t.IsInstanceOfType(value) || t.IsInstanceOfType(item)) && e.CanExportFor(value)).Cast<object>().ToList();
            var exporter = (IFileExporter) SelectItem("Export", exporters, e => ((IFileExporter) e).Name);
            if (exporter == null)
            {
                return;
            }
            // The value is exported when the exporter takes its type; otherwise the selected item
            // itself is exported.
            var exportItem = exporter.SourceTypes().Any(t => t.IsInstanceOfType(value)) ? value : item;

            string path = null;
            bool? configured = ShowDialogFor(exporter);
            if (configured == false)
            {
                return;
            }
            if (configured == null)
            {
                using (var fileDialog = new SaveFileDialog { Filter = exporter.FileFilter, Title = exporter.Name })
                {
                    if (fileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    path = fileDialog.FileName;
                }
            }

            try
            {
                if (exporter.Export(exportItem, path))
                {
                    log.InfoFormat("Exported {0} with {1}", exportItem, exporter.Name);
                }
                else
                {
                    // Export returning false is logged as an error, just as an exception is.
                    log.ErrorFormat("{0} did not export {1}", exporter.Name, exportItem);
                }
            }
            catch (Exception exception)
            {
                log.Error(string.Format("{0} failed: {1}", exporter.Name, exception.Message), exception);
            }
        }

        /// <summary>
        /// Shows the dialog registered for the importer or exporter: true when it was set up, false
        /// when cancelled, null when there is no dialog.
        /// </summary>
        private bool? ShowDialogFor(object importerOrExporter)
        {
            // The first matching view info wins: its data type must fit the object and its view
            // type must be a Form.
            var viewInfo = gui.DocumentViewsResolver.ViewInfos.FirstOrDefault(vi => vi.DataType != null && vi.DataType.IsInstanceOfType(importerOrExporter) && typeof(Form).IsAssignableFrom(vi.ViewType));
            if (viewInfo == null)
            {
                return null;
            }

            using (var dialog = (Form) Activator.CreateInstance(viewInfo.ViewType))
            {
                // The created Form is cast to IView so it can receive the object and its view info
                // before it is shown.
                var view = (IView) dialog;
                view.Data = importerOrExporter;
                view.ViewInfo = viewInfo;
                if (viewInfo.AfterCreate != null)
                {
                    viewInfo.AfterCreate(view, importerOrExporter);
                }
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                var configureDialog = dialog as IConfigureDialog;
                if (configureDialog != null)
                {
                    // After OK, a dialog that implements IConfigureDialog writes its settings into
                    // the object it was shown for.
                    configureDialog.Configure(importerOrExporter);
                }
                return true;
            }
        }

        /// <summary>
        /// The only item, or the one the user chooses; null for none.
        /// </summary>
        private static object SelectItem(string title, IList<object> items, Func<object, string> getName)
        {
            // No chooser is shown for zero or one item; with zero, a warning is logged and null is
            // returned.
            if (items.Count <= 1)
            {
                if (items.Count == 0)
                {
                    log.WarnFormat("{0}: nothing registered for the selection", title);
                }
                return items.FirstOrDefault();
            }

            using (var form = new Form { Text = title, Width = 360, Height = 300, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var listBox = new ListBox { Dock = DockStyle.Fill };
                // The names are added in list order, so SelectedIndex maps straight back into
                // items.
                listBox.Items.AddRange(items.Select(getName).Cast<object>().ToArray());
                // The first entry is preselected, so OK always returns an item.
                listBox.SelectedIndex = 0;
                var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                // A double-click sets the modal form's DialogResult, which closes it as if OK had
                // been pressed.
                listBox.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                form.Controls.Add(listBox);
                form.Controls.Add(okButton);
                form.AcceptButton = okButton;
                form.ActiveControl = listBox;
                // Closing the form any other way returns null, so the caller does nothing.
                return form.ShowDialog() == DialogResult.OK ? items[listBox.SelectedIndex] : null;
            }
        }
    }
}
