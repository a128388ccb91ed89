using System;
using System.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// A menu (a context menu given by a node presenter or plugin); the menus of Windows Forms
    /// are given through MenuItemContextMenuStripAdapter. A menu or toolbar item of the older
    /// generation also holds its command or control.
    /// </summary>
    public interface IMenuItem
    {
        string Name { get; set; }

        ICommand Command { get; set; }

        IControl Control { get; set; }

        /// <summary>
        /// The view types for which the item is shown; empty for all views.
        /// </summary>
        IList<Type> ActiveForViews { get; }
    }
}
