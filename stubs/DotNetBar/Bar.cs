// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eDockSide
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }

    public enum eGrabHandleStyle
    {
        None,
        ResizeHandle
    }

    public enum eDotNetBarStyle
    {
        Office2003
    }

    /// <summary>
    /// A toolbar: its items are shown in a Windows Forms tool strip filling the bar.
    /// </summary>
    public class Bar : Control
    {
        private readonly ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };

        public Bar()
        {
            Controls.Add(toolStrip);
            Items = new SubItemsCollection(toolStrip.Items);
        }

        public SubItemsCollection Items { get; private set; }

        public bool CanHide { get; set; }

        public int DockLine { get; set; }

        public eDockSide DockSide { get; set; }

        public eGrabHandleStyle GrabHandleStyle
        {
            get { return toolStrip.GripStyle == ToolStripGripStyle.Visible ? eGrabHandleStyle.ResizeHandle : eGrabHandleStyle.None; }
            set { toolStrip.GripStyle = value == eGrabHandleStyle.None ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible; }
        }

        public eDotNetBarStyle Style { get; set; }

        public bool ThemeAware { get; set; }
    }
}
