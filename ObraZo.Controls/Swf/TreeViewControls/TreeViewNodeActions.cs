using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// The nodes as tree nodes of the framework, and what the node presenters do when a node is
    /// checked, deleted (Delete key), renamed (label edit, F2, where LabelEdit is on) or dragged
    /// onto another node (where AllowDrop is on; with Ctrl the item is copied, else moved).
    /// </summary>
    public partial class TreeView
    {
        public new IList<ITreeNode> Nodes
        {
            get { return base.Nodes.OfType<ITreeNode>().ToList(); }
        }

        public new ITreeNode SelectedNode
        {
            get { return base.SelectedNode as ITreeNode; }
            set { base.SelectedNode = value as System.Windows.Forms.TreeNode; }
        }

        /// <summary>
        /// The node of the tag; unless unloaded nodes are skipped, the tree is first brought in
        /// line with its data and the nodes not yet expanded are loaded while searching.
        /// </summary>
        public ITreeNode GetNodeByTag(object tag, bool skipUnLoadedNodes)
        {
            var node = GetNodeByTag(tag);
            if (node != null || skipUnLoadedNodes)
            {
                return node;
            }

            Refresh();
            return FindAndLoad(base.Nodes, tag);
        }

        private ITreeNode FindAndLoad(TreeNodeCollection nodes, object tag)
        {
            foreach (var node in nodes.OfType<TreeNode>().ToList())
            {
                if (ReferenceEquals(node.Tag, tag))
                {
                    return node;
                }
                if (!node.IsLoaded)
                {
                    LoadChildNodes(node);
                }
                var found = FindAndLoad(node.ChildNodes, tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            var node = e.Node as TreeNode;
            if (node != null && node.Presenter != null)
            {
                node.Presenter.OnNodeChecked(node);
            }
            base.OnAfterCheck(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var node = base.SelectedNode as TreeNode;
            if (e.KeyCode == Keys.Delete && node != null)
            {
                DeleteNodeData(node);
            }
            if (e.KeyCode == Keys.F2 && node != null && LabelEdit)
            {
                node.BeginEdit();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Removes the data of the node through its presenter, when the presenter allows it.
        /// </summary>
        public bool DeleteNodeData(ITreeNode node)
        {
            if (node == null || node.Presenter == null || !node.Presenter.CanRemove(node.Tag))
            {
                return false;
            }
            var parent = node.Parent;
            if (!node.Presenter.RemoveNodeData(parent != null ? parent.Tag : null, node.Tag))
            {
                return false;
            }
            Refresh();
            return true;
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            var node = e.Node as TreeNode;
            if (node == null || node.Presenter == null || !node.Presenter.CanRenameNode(node))
            {
                e.CancelEdit = true;
            }
            base.OnBeforeLabelEdit(e);
        }

        /// <summary>
        /// The presenter renames the data; the node then shows the name its data has.
        /// </summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            var node = e.Node as TreeNode;
            if (node != null && node.Presenter != null && e.Label != null)
            {
                e.CancelEdit = true;
                if (node.Presenter.CanRenameNodeTo(node, e.Label))
                {
                    node.Presenter.OnNodeRenamed(node.Tag, e.Label);
                }
                UpdateNode(node.Parent as TreeNode, node);
            }
            base.OnAfterLabelEdit(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            var node = e.Item as TreeNode;
            var operations = node != null && node.Presenter != null ? node.Presenter.CanDrag(node.Tag) : DragOperations.None;
            if (operations != DragOperations.None)
            {
                // the edit Mono starts when the mouse goes down on the selected node
                if (node.IsEditing)
                {
                    node.EndEdit(true);
                }
                DoDragDrop(node, ToDragDropEffects(operations));
            }
            base.OnItemDrag(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effect = ToDragDropEffects(GetDropOperation(e));
            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            var operation = GetDropOperation(e);
            if (operation != DragOperations.None)
            {
                var sourceNode = (TreeNode) e.Data.GetData(typeof(TreeNode));
                var targetNode = GetDropTargetNode(e);
                var sourceParent = sourceNode.Parent;
                targetNode.Presenter.OnDragDrop(sourceNode.Tag, sourceParent != null ? sourceParent.Tag : null, targetNode.Tag, operation);
                Refresh();
            }
            base.OnDragDrop(e);
        }

        /// <summary>
        /// Copy when Ctrl is held (or when the target takes no move), else move; none when the
        /// target's presenter takes neither.
        /// </summary>
        private DragOperations GetDropOperation(DragEventArgs e)
        {
            var sourceNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            var targetNode = GetDropTargetNode(e);
            if (sourceNode == null || sourceNode.Presenter == null || sourceNode.OwnerTreeView != this || targetNode == null || targetNode.Presenter == null)
            {
                return DragOperations.None;
            }

            var validOperations = sourceNode.Presenter.CanDrag(sourceNode.Tag);
            var operations = targetNode.Presenter.CanDrop(sourceNode.Tag, sourceNode, targetNode, validOperations) & validOperations;
            // under Mono the drag carries no key state: the keys held now tell
            var ctrl = (e.KeyState & 8) != 0 || (ModifierKeys & Keys.Control) == Keys.Control;
            var copy = ctrl || (operations & DragOperations.Move) == 0;
            return operations & (copy ? DragOperations.Copy : DragOperations.Move);
        }

        private TreeNode GetDropTargetNode(DragEventArgs e)
        {
            return GetNodeAt(PointToClient(new Point(e.X, e.Y))) as TreeNode;
        }

        private static DragDropEffects ToDragDropEffects(DragOperations operations)
        {
            var effects = DragDropEffects.None;
            if ((operations & DragOperations.Copy) != 0)
            {
                effects |= DragDropEffects.Copy;
            }
            if ((operations & DragOperations.Move) != 0)
            {
                effects |= DragDropEffects.Move;
            }
            if ((operations & DragOperations.Link) != 0)
            {
                effects |= DragDropEffects.Link;
            }
            return effects;
        }
    }
}
