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
    }
}
