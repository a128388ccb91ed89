using System;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Gui
{
    /// <summary>
    /// The commands of the gui: new project, add a new item of a data type, open a view.
    /// </summary>
    public class GuiCommandHandler : IGuiCommandHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GuiCommandHandler));

        private const string ProjectFileFilter = "DalreNix project files (*.dsproj)|*.dsproj";

        private readonly IGui gui;

        public GuiCommandHandler(IGui gui)
        {
            this.gui = gui;
        }

        public void CreateNewProject()
        {
            gui.DocumentViews.Clear();
            gui.Application.CreateNewProject();
            gui.Selection = gui.Application.Project;
        }

        public void OpenProject()
        {
            using (var dialog = new OpenFileDialog { Filter = ProjectFileFilter, Title = "Open project" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    OpenProject(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Opens the project in the file; when that fails the error is logged and a new project is
        /// open.
        /// </summary>
        public void OpenProject(string path)
        {
            gui.DocumentViews.Clear();
            try
            {
                gui.Application.OpenProject(path);
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't open project '{0}': {1}", path, e.Message);
            }
            gui.Selection = gui.Application.Project;
        }

        public void SaveProject()
        {
            if (gui.Application.IsProjectTemporary)
            {
                SaveProjectAs();
                return;
            }

            try
            {
                gui.Application.SaveProject();
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't save project '{0}': {1}", gui.Application.Project.Name, e.Message);
            }
        }

        public void SaveProjectAs()
        {
            using (var dialog = new SaveFileDialog { Filter = ProjectFileFilter, Title = "Save project as", FileName = gui.Application.Project.Name })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                SaveProjectAs(dialog.FileName);
            }
        }

        public void SaveProjectAs(string path)
        {
            try
            {
                gui.Application.SaveProjectAs(path);
            }
            catch (Exception e)
            {
                log.ErrorFormat("Can't save project as '{0}': {1}", path, e.Message);
            }
        }

        /// <summary>
        /// The new value is added as it is when it is a project item (a folder, model or data
        /// item), else wrapped in a data item named after the data type.
        /// </summary>
        public void AddNewItem(Folder folder, DataItemInfo dataItemInfo)
        {
            var value = dataItemInfo.CreateData != null ? dataItemInfo.CreateData(folder) : null;
            if (value == null)
            {
                return;
            }

            var projectItem = value as IProjectItem ?? new DataItem(value, dataItemInfo.Name, dataItemInfo.ValueType ?? value.GetType(), DataItemRole.Input, null);
            folder.Add(projectItem);
            log.InfoFormat("Added {0} to {1}", projectItem.Name, folder.Name);

            gui.Selection = projectItem;
        }

        public bool OpenView(object data)
        {
            return data != null && gui.DocumentViewsResolver.OpenViewForData(data);
        }

        public void RunAllModels()
        {
            foreach (var model in gui.Application.GetRootModels())
            {
                gui.Application.RunActivityInBackground(model);
            }
        }

        /// <summary>
        /// The selected item (a folder, model or data item) is taken from the folder holding it
        /// and its views are closed.
        /// </summary>
        public bool DeleteCurrentProjectItem()
        {
            var projectItem = gui.Selection as IProjectItem;
            if (projectItem == null)
            {
                return false;
            }
            var folder = gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<Folder>()
                            .Concat(new[] { gui.Application.Project.RootFolder })
                            .FirstOrDefault(f => f.Items.Contains(projectItem));
            if (folder == null)
            {
                return false;
            }
            foreach (var view in gui.DocumentViews.GetViewsForData(projectItem).ToList())
            {
                gui.DocumentViews.Remove(view);
            }
            folder.Items.Remove(projectItem);
            gui.Selection = folder;
            log.InfoFormat("Deleted {0}", projectItem.Name);
            return true;
        }
    }
}
