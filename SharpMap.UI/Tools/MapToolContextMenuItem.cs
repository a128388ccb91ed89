using System.Windows.Forms;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// An item a tool offers for the map's context menu; items are grouped by priority (lowest
    /// first), the groups parted by separators.
    /// </summary>
    public class MapToolContextMenuItem
    {
        public int Priority { get; set; }

        public ToolStripItem MenuItem { get; set; }
    }
}
