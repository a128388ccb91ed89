using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Gives a Windows Forms context menu as an IMenuItem.
    /// </summary>
    public class MenuItemContextMenuStripAdapter : IMenuItem
    {
        public MenuItemContextMenuStripAdapter(ContextMenuStrip contextMenuStrip)
        {
            ContextMenuStrip = contextMenuStrip;
        }

        public ContextMenuStrip ContextMenuStrip { get; private set; }

        public string Name
        {
            get { return ContextMenuStrip.Name; }
            set { ContextMenuStrip.Name = value; }
        }

        /// <summary>
        /// The items of the context menu run their own commands.
        /// </summary>
        public ICommand Command { get; set; }

        public IControl Control { get; set; }

        public IList<Type> ActiveForViews
        {
            get { return new List<Type>(); }
        }
    }
}
