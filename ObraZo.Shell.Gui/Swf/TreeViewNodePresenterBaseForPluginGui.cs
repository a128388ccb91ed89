using System.ComponentModel;
using ObraZo.Controls;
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

        /// <summary>
        /// Called when the data of the node raised a property change.
        /// </summary>
        protected virtual void OnPropertyChanged(T item, ITreeNode node, PropertyChangedEventArgs e)
        {
        }
    }
}
