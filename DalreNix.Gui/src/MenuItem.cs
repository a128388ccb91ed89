using DevComponents.DotNetBar;
using ObraZo.Controls;

namespace DalreNix.Gui.Forms
{
    /// <summary>
    /// A menu entry or toolbar button of the older generation: a DotNetBar button item.
    /// </summary>
    public class MenuItem : MenuBaseItem
    {
        private readonly ButtonItem buttonItem;

        public MenuItem(IToolBarManager toolBarManager) : this(toolBarManager, new ButtonItem())
        {
        }

        public MenuItem(IToolBarManager toolBarManager, ButtonItem buttonItem)
        {
            this.toolBarManager = toolBarManager;
            this.buttonItem = buttonItem;
        }

        public override BaseItem BaseItem
        {
            get { return buttonItem; }
        }
    }
}
