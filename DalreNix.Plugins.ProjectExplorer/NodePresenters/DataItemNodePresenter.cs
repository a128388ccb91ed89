/*
 * Shows a data item node in the project tree and hands most work to the presenter the tree finds
 * for the item's value. Image, child nodes, context menu, rename approval and the rename follow-up
 * all go to that presenter, while the node text is always the data item's name. Without a value
 * presenter, the image of the first data item info whose value type fits is used, or a default
 * icon. Rename, remove and drag rights depend on the owner: a Folder that is not read-only, or a
 * ModelBase's CanRename and CanCopy. Removal selects the item and then runs the gui's delete
 * command.
 */
using System.Collections;
using System.Linq;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows a data item by its name; the presenter of its value (when there is one) gives the
    /// image and the child nodes, else the image of the value's data type is used. A data item in
    /// a folder that is not read-only can be renamed (with its value), deleted, moved and copied;
    /// one of a model as far as the model allows (renamed, copied).
    /// </summary>
    public class DataItemNodePresenter : TreeViewNodePresenterBaseForPluginGui<IDataItem>
    {
        public DataItemNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IDataItem dataItem)
        {
            var valuePresenter = GetValuePresenter(dataItem);
            if (valuePresenter != null)
            {
                valuePresenter.UpdateNode(parentNode, node, dataItem.Value);
            }
            else
            {
                // The first info whose value type accepts the value wins, so the order of
                // DataItemInfos decides for a value that matches several types.
                var dataItemInfo = Gui == null || dataItem.Value == null
                                       ? null
                                       : Gui.Application.DataItemInfos.FirstOrDefault(i => i.ValueType != null && i.ValueType.IsInstanceOfType(dataItem.Value));
                node.Image = dataItemInfo != null && dataItemInfo.Image != null ? dataItemInfo.Image : Resources.DataItem;
            }
            // The text is set last, so the data item's name replaces any text the value presenter
            // gave the node.
            node.Text = dataItem.Name;
        }

        public override IEnumerable GetChildNodeObjects(IDataItem parentNodeData, ITreeNode node)
        {
            var valuePresenter = GetValuePresenter(parentNodeData);
            // The value's children appear directly under the data item node.
            return valuePresenter != null ? valuePresenter.GetChildNodeObjects(parentNodeData.Value, node) : base.GetChildNodeObjects(parentNodeData, node);
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            var dataItem = nodeData as IDataItem;
            var valuePresenter = dataItem == null ? null : GetValuePresenter(dataItem);
            // Without a value presenter the node has no context menu.
            return valuePresenter != null ? valuePresenter.GetContextMenu(sender, dataItem.Value) : null;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            var dataItem = node.Tag as IDataItem;
            if (dataItem == null)
            {
                return false;
            }
            var folder = dataItem.Owner as Folder;
            var model = dataItem.Owner as ModelBase;
            // Renaming needs a writable owner folder, or a model that allows renaming this item;
            // if there is a value presenter, it must also agree.
            if ((folder == null || folder.ReadOnly) && (model == null || !model.CanRename(dataItem)))
            {
                return false;
            }
            var valuePresenter = GetValuePresenter(dataItem);
            return valuePresenter == null || valuePresenter.CanRenameNode(node);
        }

        public override void OnNodeRenamed(IDataItem dataItem, string newName)
        {
            // The data item is renamed first, and then its value is given the same name through
            // its presenter.
            dataItem.Name = newName;
            var valuePresenter = GetValuePresenter(dataItem);
            if (valuePresenter != null)
            {
                valuePresenter.OnNodeRenamed(dataItem.Value, newName);
            }
        }

        protected override bool CanRemove(IDataItem dataItem)
        {
            var folder = dataItem.Owner as Folder;
            return folder != null && !folder.ReadOnly;
        }

        /// <summary>
        /// The gui deletes the data item as its selected project item (closing its views).
        /// </summary>
        protected override bool RemoveNodeData(object parentNodeData, IDataItem dataItem)
        {
            // The selection is set first because the delete command acts on the current selection.
            Gui.Selection = dataItem;
            return Gui.CommandHandler.DeleteCurrentProjectItem();
        }

        public override DragOperations CanDrag(IDataItem dataItem)
        {
            // An item in a writable folder may be moved or copied; an item of a model may only be
            // copied, and only when the model allows it.
            if (CanRemove(dataItem))
            {
                return DragOperations.Move | DragOperations.Copy;
            }
            var model = dataItem.Owner as ModelBase;
            return model != null && model.CanCopy(dataItem) ? DragOperations.Copy : DragOperations.None;
        }

        private ITreeNodePresenter GetValuePresenter(IDataItem dataItem)
        {
            if (TreeView == null || dataItem.Value == null)
            {
                return null;
            }
            var presenter = TreeView.GetTreeViewNodePresenter(dataItem.Value);
            // If the tree resolves the value back to this presenter, it is treated as none so the
            // calls above do not delegate to themselves without end.
            return presenter == this ? null : presenter;
        }
    }
}
