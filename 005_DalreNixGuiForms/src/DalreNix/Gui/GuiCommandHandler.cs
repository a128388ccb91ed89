using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using log4net;

namespace DalreNix.Gui
{
    /// <summary>
    /// The commands of the gui: new project, add a new item of a data type, open a view.
    /// </summary>
    public class GuiCommandHandler : IGuiCommandHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GuiCommandHandler));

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
    }
}
