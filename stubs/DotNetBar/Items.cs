// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// A button of a bar or a menu entry, with a drop-down for its sub items.
    /// </summary>
    public class ButtonItem : BaseItem
    {
        private EventHandler click;

        public ButtonItem() : base(new ToolStripMenuItem())
        {
            MenuItem.Click += (s, e) =>
                                  {
                                      if (click != null)
                                      {
                                          click(this, e);
                                      }
                                  };
        }

        public event EventHandler Click
        {
            add { click += value; }
            remove { click -= value; }
        }

        public bool Checked
        {
            get { return MenuItem.Checked; }
            set { MenuItem.Checked = value; }
        }

        private ToolStripMenuItem MenuItem
        {
            get { return (ToolStripMenuItem) ToolStripItem; }
        }
    }

    /// <summary>
    /// A combo box on a bar.
    /// </summary>
    public class ComboBoxItem : BaseItem
    {
        public ComboBoxItem() : base(new ToolStripComboBox())
        {
        }

        public ComboBox ComboBoxEx
        {
            get { return ((ToolStripComboBox) ToolStripItem).ComboBox; }
        }

        public int ComboWidth
        {
            get { return ToolStripItem.Width; }
            set { ToolStripItem.Width = value; }
        }
    }
}
