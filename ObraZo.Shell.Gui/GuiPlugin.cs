using System.Collections.Generic;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui.Forms;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Plugin of the user interface: it offers views, property infos, project tree node
    /// presenters and context menus.
    /// </summary>
    public abstract class GuiPlugin : Plugin
    {
        private IGui gui;

        /// <summary>
        /// Set by the gui when the plugin is loaded.
        /// </summary>
        public virtual IGui Gui
        {
            get { return gui; }
            set { gui = value; }
        }

        public virtual IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield break;
        }

        public virtual IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            yield break;
        }

        public virtual IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            yield break;
        }

        /// <summary>
        /// Menu items the plugin adds to the context menu of the data; null for none.
        /// </summary>
        public virtual IMenuItem GetContextMenu(object sender, object data)
        {
            return null;
        }

        public virtual void OnViewAdded(IView view)
        {
        }

        public virtual void OnViewRemoved(IView view)
        {
        }

        /// <summary>
        /// The ribbon of the plugin, shown by the main window while the plugin is active; null for none.
        /// </summary>
        public virtual IRibbonCommandHandler RibbonCommandHandler
        {
            get { return null; }
        }
    }
}
