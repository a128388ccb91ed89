using ObraZo.Controls.Swf.TreeViewControls;

namespace ObraZo.Shell.Gui.Swf
{
    /// <summary>
    /// Node presenter of a gui plugin, reaching the gui through its plugin.
    /// </summary>
    public abstract class TreeViewNodePresenterBaseForPluginGui<T> : TreeViewNodePresenterBase<T>
    {
        protected TreeViewNodePresenterBaseForPluginGui()
        {
        }

        protected TreeViewNodePresenterBaseForPluginGui(GuiPlugin guiPlugin)
        {
            GuiPlugin = guiPlugin;
        }

        public GuiPlugin GuiPlugin { get; set; }

        protected IGui Gui
        {
            get { return GuiPlugin != null ? GuiPlugin.Gui : null; }
        }
    }
}
