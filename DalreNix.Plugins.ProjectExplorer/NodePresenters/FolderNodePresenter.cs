using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Extensions;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using log4net;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows a folder with its items; its context menu adds a new item of any registered data
    /// type. A folder in a folder that is not read-only can be renamed, deleted and dragged;
    /// project items dropped on it are moved into it, or copied with Ctrl.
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

        public override bool CanRenameNode(ITreeNode node)
        {
            var folder = node.Tag as Folder;
            return folder != null && CanRemove(folder);
        }

        public override void OnNodeRenamed(Folder folder, string newName)
        {
            folder.Name = newName;
        }

        protected override bool CanRemove(Folder folder)
        {
            return folder.Parent != null && !folder.Parent.ReadOnly;
        }

        /// <summary>
        /// The gui deletes the folder as its selected project item (closing its views).
        /// </summary>
        protected override bool RemoveNodeData(object parentNodeData, Folder folder)
        {
            Gui.Selection = folder;
            return Gui.CommandHandler.DeleteCurrentProjectItem();
        }

        public override DragOperations CanDrag(Folder folder)
        {
            return CanRemove(folder) ? DragOperations.Move | DragOperations.Copy : DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return CanDropInto(targetNode.Tag as Folder, item, validOperations);
        }

        public override void OnDragDrop(object item, object sourceParentNodeData, Folder target, DragOperations operation)
        {
            DropInto(target, (IProjectItem) item, operation);
        }

        /// <summary>
        /// A project item may go into the folder unless it is the folder or holds it; it is not
        /// moved into the folder it is in, and a data item is copied only into a folder that takes
        /// copies of it.
        /// </summary>
        public static DragOperations CanDropInto(Folder target, object item, DragOperations validOperations)
        {
            var projectItem = item as IProjectItem;
            if (target == null || projectItem == null)
            {
                return DragOperations.None;
            }
            for (var folder = target; folder != null; folder = folder.Parent)
            {
                if (ReferenceEquals(folder, projectItem))
                {
                    return DragOperations.None;
                }
            }

            var operations = validOperations;
            if (target.Items.Contains(projectItem))
            {
                operations &= ~DragOperations.Move;
            }
            var dataItem = projectItem as IDataItem;
            if (dataItem != null && !target.CanCopy(dataItem))
            {
                operations &= ~DragOperations.Copy;
            }
            return operations;
        }

        /// <summary>
        /// Moves the item from the folder holding it into the target, or adds a copy of it (a
        /// linked data item stays linked to the same item).
        /// </summary>
        public static void DropInto(Folder target, IProjectItem item, DragOperations operation)
        {
            if (operation == DragOperations.Move)
            {
                var source = GetOwnerFolder(item);
                if (source != null)
                {
                    source.Items.Remove(item);
                }
                target.Add(item);
                log.InfoFormat("Moved {0} to {1}", item.Name, target.Name);
                return;
            }

            IProjectItem copy;
            try
            {
                copy = FolderCloneExtensions.CloneItem(item);
            }
            catch (NotSupportedException e)
            {
                log.ErrorFormat("Can't copy {0}: {1}", item.Name, e.Message);
                return;
            }
            var dataItem = item as IDataItem;
            if (dataItem != null && dataItem.LinkedTo != null)
            {
                ((IDataItem) copy).LinkTo(dataItem.LinkedTo);
            }
            target.Add(copy);
            log.InfoFormat("Copied {0} to {1}", item.Name, target.Name);
        }

        private static Folder GetOwnerFolder(IProjectItem item)
        {
            var folder = item as Folder;
            if (folder != null)
            {
                return folder.Parent;
            }
            var dataItem = item as IDataItem;
            if (dataItem != null)
            {
                return dataItem.Owner as Folder;
            }
            var model = item as IModel;
            return model != null ? model.Owner as Folder : null;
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
