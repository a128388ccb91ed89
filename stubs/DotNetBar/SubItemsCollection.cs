// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// The items of a bar or of an item's drop-down, kept in the same order in the tool strip
    /// showing them.
    /// </summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly ToolStripItemCollection toolStripItems;

        public SubItemsCollection(ToolStripItemCollection toolStripItems)
        {
            this.toolStripItems = toolStripItems;
        }

        /// <summary>
        /// The item of the name; null when there is none.
        /// </summary>
        public BaseItem this[string name]
        {
            get { return this.FirstOrDefault(i => i.Name == name); }
            set { this[IndexOf(name)] = value; }
        }

        public int IndexOf(string name)
        {
            var item = this[name];
            return item != null ? IndexOf(item) : -1;
        }

        public void Add(BaseItem item, int index)
        {
            Insert(index, item);
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            if (toolStripItems != null)
            {
                toolStripItems.Insert(index, item.ToolStripItem);
            }
        }

        protected override void SetItem(int index, BaseItem item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (toolStripItems != null)
            {
                toolStripItems.Remove(item.ToolStripItem);
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (toolStripItems != null)
            {
                toolStripItems.Clear();
            }
        }
    }
}
