using System.Windows.Forms;
using ObraZo.Controls;

namespace ObraZo.Shell.Gui.Swf
{
    /// <summary>
    /// Plugin gui of the older generation: a designer component holding the menus of the plugin,
    /// one instance per type, which the commands of its plugin XML reach through Instance.
    /// </summary>
    public class PluginGuiBase<T> : UserControl, IPluginGui where T : PluginGuiBase<T>
    {
        public PluginGuiBase()
        {
            Instance = (T) this;
        }

        /// <summary>
        /// The last plugin gui of this type made.
        /// </summary>
        public static T Instance { get; private set; }

        public virtual IGui Gui { get; set; }

        public virtual bool IsActive { get; protected set; }

        public virtual void Activate()
        {
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }

        /// <summary>
        /// Menu items the plugin adds to the context menu of the data; null for none.
        /// </summary>
        public virtual IMenuItem GetContextMenu(object sender, object data)
        {
            return null;
        }
    }
}
