using System.Collections;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using log4net;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows a folder with its items; its context menu adds a new item of any registered data
    /// type.
    /// </summary>
    public class FolderNodePresenter : TreeViewNodePresenterBaseForPluginGui<Folder>
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(FolderNodePresenter));

        public FolderNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, Folder folder)
        {
            node.Text = folder.Name;
            node.Image = Resources.Folder;
        }

        public override IEnumerable GetChildNodeObjects(Folder parentNodeData, ITreeNode node)
        {
            return parentNodeData.Items;
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            var folder = nodeData as Folder;
            return folder == null ? null : CreateAddNewItemMenu(Gui, folder);
        }

        /// <summary>
        /// Add > category > data type, for the data types the folder can own.
        /// </summary>
        public static IMenuItem CreateAddNewItemMenu(IGui gui, Folder folder)
        {
            var addMenuItem = new ToolStripMenuItem(Resources.FolderNodePresenter_Add);

            var dataItemInfos = gui.Application.DataItemInfos
                                   .Where(info => info.AdditionalOwnerCheck == null || info.AdditionalOwnerCheck(folder));
            foreach (var category in dataItemInfos.GroupBy(info => info.Category ?? Resources.FolderNodePresenter_General))
            {
                var categoryMenuItem = new ToolStripMenuItem(category.Key);
                foreach (var dataItemInfo in category)
                {
                    var info = dataItemInfo;
                    categoryMenuItem.DropDownItems.Add(info.Name, info.Image, (s, e) => gui.CommandHandler.AddNewItem(folder, info));
                }
                addMenuItem.DropDownItems.Add(categoryMenuItem);
            }
            addMenuItem.Enabled = addMenuItem.DropDownItems.Count > 0;

            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(addMenuItem);
            return new MenuItemContextMenuStripAdapter(contextMenuStrip);
        }
    }
}
