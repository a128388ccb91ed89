using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using TreeView = ObraZo.Controls.Swf.TreeViewControls.TreeView;

namespace DalreNix.Plugins.ProjectExplorer
{
    /// <summary>
    /// Tool window with the project tree. The selected node is the gui's selection; a double
    /// click or Open in the context menu opens the default view of the node's data (where several
    /// views can show it, Open lists them by name). The context
    /// menu holds Delete and the items of the node presenter and of each gui plugin. Nodes are
    /// renamed by editing their text (F2) and moved or copied (Ctrl) by dragging them.
    /// </summary>
    public class ProjectTreeView : UserControl, IView
    {
        private readonly IGui gui;
        private readonly TreeView treeView;
        private bool selecting;

        public ProjectTreeView(IGui gui)
        {
            this.gui = gui;

            treeView = new TreeView { Dock = DockStyle.Fill, SelectNodeOnRightMouseClick = true, LabelEdit = true, AllowDrop = true };
            Controls.Add(treeView);
            Text = Resources.ProjectTreeView_Text;

            treeView.AfterSelect += TreeViewAfterSelect;
            treeView.NodeMouseDoubleClick += TreeViewNodeMouseDoubleClick;
            treeView.NodeMouseClick += TreeViewNodeMouseClick;
            gui.SelectionChanged += GuiSelectionChanged;
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        public object Data
        {
            get { return treeView.Data; }
            set { treeView.Data = value; }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
            var node = treeView.GetNodeByTag(item) as System.Windows.Forms.TreeNode;
            if (node != null)
            {
                node.EnsureVisible();
            }
        }

        private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (selecting || e.Node == null)
            {
                return;
            }
            selecting = true;
            try
            {
                gui.Selection = e.Node.Tag;
            }
            finally
            {
                selecting = false;
            }
        }

        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (selecting || e.Item == null)
            {
                return;
            }
            selecting = true;
            try
            {
                var node = treeView.GetNodeByTag(e.Item) as System.Windows.Forms.TreeNode;
                if (node == null)
                {
                    // a new item: its node is there once the tree followed the change (a selected
                    // node it replaces meanwhile does not change the gui's selection)
                    treeView.Refresh();
                    node = treeView.GetNodeByTag(e.Item) as System.Windows.Forms.TreeNode;
                }
                if (node != null)
                {
                    treeView.SelectedNode = (ITreeNode) node;
                }
            }
            finally
            {
                selecting = false;
            }
        }

        private void TreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            gui.CommandHandler.OpenView(e.Node.Tag);
        }

        private void TreeViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            var contextMenu = CreateContextMenu((ITreeNode) e.Node);
            contextMenu.Show(treeView, e.Location);
        }

        /// <summary>
        /// Open and Delete, then the items of the node's presenter and of the gui plugins (an item
        /// of these named Delete takes the place of the tree's own). The plugins get the node and
        /// the value of a data item (the node's Tag keeps the data item).
        /// </summary>
        public ContextMenuStrip CreateContextMenu(ITreeNode node)
        {
            var data = node.Tag;
            var contextMenu = new ContextMenuStrip();

            var openMenuItem = new ToolStripMenuItem(Resources.ProjectTreeView_Open);
            var viewInfos = gui.DocumentViewsResolver.GetViewInfosFor(data).ToList();
            openMenuItem.Enabled = viewInfos.Any();
            if (viewInfos.Count > 1)
            {
                // several views: the user chooses one by name, the default first
                foreach (var viewInfo in viewInfos)
                {
                    openMenuItem.DropDownItems.Add(viewInfo.Description ?? viewInfo.ViewType.Name, viewInfo.Image, (s, e) => gui.DocumentViewsResolver.OpenViewForData(data, viewInfo));
                }
            }
            else
            {
                openMenuItem.Click += (s, e) => gui.CommandHandler.OpenView(data);
            }
            contextMenu.Items.Add(openMenuItem);

            var menus = new[] { node.Presenter != null ? node.Presenter.GetContextMenu(node, data) : null }
                .Concat(gui.Plugins.Where(p => p.IsActive).Select(p => p.GetContextMenu(node, data is IDataItem ? ((IDataItem) data).Value : data)))
                .OfType<MenuItemContextMenuStripAdapter>().ToList();

            if (!menus.Any(m => m.ContextMenuStrip.Items.Cast<ToolStripItem>().Any(i => i.Text == Resources.ProjectTreeView_Delete)))
            {
                var deleteMenuItem = new ToolStripMenuItem(Resources.ProjectTreeView_Delete, Resources.DeleteHS, (s, e) => treeView.DeleteNodeData(node));
                deleteMenuItem.Enabled = node.Presenter != null && node.Presenter.CanRemove(data);
                contextMenu.Items.Add(deleteMenuItem);
            }

            foreach (var menu in menus)
            {
                contextMenu.Items.Add(new ToolStripSeparator());
                foreach (var item in menu.ContextMenuStrip.Items.Cast<ToolStripItem>().ToList())
                {
                    contextMenu.Items.Add(item);
                }
            }

            return contextMenu;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                gui.SelectionChanged -= GuiSelectionChanged;
            }
            base.Dispose(disposing);
        }
    }
}
