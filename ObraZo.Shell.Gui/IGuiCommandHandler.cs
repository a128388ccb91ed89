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
        /// Makes a new item of the data type and adds it to the folder, then selects it.
        /// </summary>
        void AddNewItem(Folder folder, DataItemInfo dataItemInfo);

        /// <summary>
        /// Opens (or activates) the default view of the data.
        /// </summary>
        bool OpenView(object data);
    }
}
