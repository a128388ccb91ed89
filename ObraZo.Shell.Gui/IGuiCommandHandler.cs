using ObraZo.Shell.Core;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// The commands of the gui that menus and plugins call.
    /// </summary>
    public interface IGuiCommandHandler
    {
        void CreateNewProject();

        /// <summary>
        /// Asks for a project file and opens the project in it.
        /// </summary>
        void OpenProject();

        /// <summary>
        /// Saves the project to its file; a new project is saved as a file the user chooses.
        /// </summary>
        void SaveProject();

        /// <summary>
        /// Asks for a file and saves the project as that file, where it lives from then on.
        /// </summary>
        void SaveProjectAs();

        /// <summary>
        /// Makes a new item of the data type and adds it to the folder, then selects it.
        /// </summary>
        void AddNewItem(Folder folder, DataItemInfo dataItemInfo);

        /// <summary>
        /// Opens (or activates) the default view of the data.
        /// </summary>
        bool OpenView(object data);

        /// <summary>
        /// Runs every model of the project (not those inside other models) in the background.
        /// </summary>
        void RunAllModels();

        /// <summary>
        /// Removes the selected project item from its folder; false when nothing was removed.
        /// </summary>
        bool DeleteCurrentProjectItem();
    }
}
