using System.Collections.Generic;
using ObraZo.Controls;

namespace ObraZo.Shell.Gui.Forms
{
    /// <summary>
    /// The ribbon (tabs, groups and buttons) a gui plugin adds to a main window that has one, with
    /// the commands behind its buttons.
    /// </summary>
    public interface IRibbonCommandHandler
    {
        IEnumerable<ICommand> Commands { get; }

        /// <summary>
        /// Sets the buttons (enabled, checked) from the state of their commands.
        /// </summary>
        void ValidateItems();

        bool IsContextualTabVisible(string tabGroupName, string tabName);

        /// <summary>
        /// The ribbon control of the plugin.
        /// </summary>
        object GetRibbonControl();
    }
}
