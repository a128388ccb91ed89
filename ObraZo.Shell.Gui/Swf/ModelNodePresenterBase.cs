using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;

namespace ObraZo.Shell.Gui.Swf
{
    /// <summary>
    /// Shows a model in the project tree with its data items (and, for a composite model, its
    /// models) below it; its context menu runs the model in the background.
    /// </summary>
    public abstract class ModelNodePresenterBase<T> : TreeViewNodePresenterBaseForPluginGui<T> where T : IModel
    {
        private static readonly Bitmap blankImage = new Bitmap(16, 16);

        protected ModelNodePresenterBase(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, T model)
        {
            node.Text = model.Name;
            node.Image = GetImage(model);
        }

        public override IEnumerable GetChildNodeObjects(T model, ITreeNode node)
        {
            return model.GetDirectChildren().ToList();
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            if (!(nodeData is T) || Gui == null)
            {
                return null;
            }
            var model = (T) nodeData;
            var runMenuItem = new ClonableToolStripMenuItem { Text = "Run", Tag = model };
            runMenuItem.Click += (s, e) => Gui.Application.RunActivityInBackground(model);
            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(runMenuItem);
            return new MenuItemContextMenuStripAdapter(contextMenuStrip);
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return true;
        }

        public override void OnNodeRenamed(T model, string newName)
        {
            model.Name = newName;
        }

        /// <summary>
        /// A model held by a folder that is not read-only can be deleted and moved.
        /// </summary>
        protected override bool CanRemove(T model)
        {
            var folder = model.Owner as Folder;
            return folder != null && !folder.ReadOnly;
        }

        /// <summary>
        /// The gui deletes the model as its selected project item (closing its views).
        /// </summary>
        protected override bool RemoveNodeData(object parentNodeData, T model)
        {
            Gui.Selection = model;
            return Gui.CommandHandler.DeleteCurrentProjectItem();
        }

        public override DragOperations CanDrag(T model)
        {
            return CanRemove(model) ? DragOperations.Move : DragOperations.None;
        }

        /// <summary>
        /// The image of the data type of the model (its data item info); none: a blank image.
        /// </summary>
        protected virtual Image GetImage(T model)
        {
            var dataItemInfo = Gui == null ? null : Gui.Application.DataItemInfos.FirstOrDefault(i => i.ValueType != null && i.ValueType.IsInstanceOfType(model) && i.Image != null);
            return dataItemInfo != null ? dataItemInfo.Image : blankImage;
        }
    }
}
