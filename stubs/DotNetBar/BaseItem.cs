// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// An item of a bar or of another item's drop-down, shown by a Windows Forms tool strip item.
    /// </summary>
    public class BaseItem : Component
    {
        private ShortcutsCollection shortcuts;

        protected BaseItem(ToolStripItem toolStripItem)
        {
            ToolStripItem = toolStripItem;
            var dropDownItem = toolStripItem as ToolStripDropDownItem;
            SubItems = new SubItemsCollection(dropDownItem != null ? dropDownItem.DropDownItems : null);
        }

        /// <summary>
        /// The Windows Forms item showing this item.
        /// </summary>
        public ToolStripItem ToolStripItem { get; private set; }

        public SubItemsCollection SubItems { get; private set; }

        public string Name
        {
            get { return ToolStripItem.Name; }
            set { ToolStripItem.Name = value; }
        }

        public string Text
        {
            get { return ToolStripItem.Text; }
            set { ToolStripItem.Text = value; }
        }

        public string Tooltip
        {
            get { return ToolStripItem.ToolTipText; }
            set { ToolStripItem.ToolTipText = value; }
        }

        public string Category { get; set; }

        public bool Enabled
        {
            get { return ToolStripItem.Enabled; }
            set { ToolStripItem.Enabled = value; }
        }

        public bool Visible
        {
            get { return ToolStripItem.Available; }
            set { ToolStripItem.Available = value; }
        }

        public object Tag { get; set; }

        /// <summary>
        /// The first shortcut is the key combination of a menu item.
        /// </summary>
        public ShortcutsCollection Shortcuts
        {
            get { return shortcuts; }
            set
            {
                shortcuts = value;
                var menuItem = ToolStripItem as ToolStripMenuItem;
                if (menuItem != null)
                {
                    menuItem.ShortcutKeys = shortcuts != null && shortcuts.Count > 0 ? (Keys) shortcuts[0] : Keys.None;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToolStripItem.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
