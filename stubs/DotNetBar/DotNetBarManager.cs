// Stand-in for DevComponents DotNetBar (outside code, not served): only the members the older
// toolbar and menu classes of the desktop program call. Own code, on Windows Forms tool strips.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// The bars of a form; a bar put on the top dock site is one of them, a bar removed from
    /// them leaves its dock site.
    /// </summary>
    public class DotNetBarManager
    {
        public DotNetBarManager()
        {
            Bars = new Bars();
            ToolbarTopDockSite = new DockSite { Dock = DockStyle.Top, AutoSize = true };
            ToolbarTopDockSite.ControlAdded += (s, e) =>
                                                   {
                                                       var bar = e.Control as Bar;
                                                       if (bar != null && !Bars.Contains(bar))
                                                       {
                                                           Bars.Add(bar);
                                                       }
                                                   };
        }

        public Bars Bars { get; private set; }

        public DockSite ToolbarTopDockSite { get; private set; }
    }

    /// <summary>
    /// A panel on a side of a form holding bars.
    /// </summary>
    public class DockSite : FlowLayoutPanel
    {
    }

    public class Bars : Collection<Bar>
    {
        /// <summary>
        /// The bar of the name; null when there is none.
        /// </summary>
        public Bar this[string name]
        {
            get { return this.FirstOrDefault(b => b.Name == name); }
        }

        protected override void RemoveItem(int index)
        {
            var bar = this[index];
            base.RemoveItem(index);
            if (bar.Parent != null)
            {
                bar.Parent.Controls.Remove(bar);
            }
        }

        protected override void ClearItems()
        {
            foreach (var bar in this.Where(b => b.Parent != null).ToList())
            {
                bar.Parent.Controls.Remove(bar);
            }
            base.ClearItems();
        }
    }
}
