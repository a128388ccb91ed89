using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Menu item of the context menus that plugins and node presenters give; its click handlers
    /// read what they act on from Tag, so the item can be moved into another menu.
    /// </summary>
    public class ClonableToolStripMenuItem : ToolStripMenuItem
    {
    }
}
