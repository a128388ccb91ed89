using System;
using System.Collections;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// Base of the node presenters for data of type T.
    /// </summary>
    public abstract class TreeViewNodePresenterBase<T> : ITreeNodePresenter
    {
        public ITreeView TreeView { get; set; }

        public virtual Type NodeTagType
        {
            get { return typeof(T); }
        }

        public abstract void UpdateNode(ITreeNode parentNode, ITreeNode node, T nodeData);

        /// <summary>
        /// No child objects unless a presenter gives them.
        /// </summary>
        public virtual IEnumerable GetChildNodeObjects(T parentNodeData, ITreeNode node)
        {
            yield break;
        }

        /// <summary>
        /// No context menu unless a presenter gives one.
        /// </summary>
        public virtual IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            return null;
        }

        /// <summary>
        /// Whether the user may rename the node; presenters of data that can't be renamed say so.
        /// </summary>
        public virtual bool CanRenameNode(ITreeNode node)
        {
            return true;
        }

        /// <summary>
        /// Gives the data of a renamed node its new name.
        /// </summary>
        public virtual void OnNodeRenamed(T nodeData, string newName)
        {
        }

        /// <summary>
        /// Whether the node may get the new name.
        /// </summary>
        public virtual bool CanRenameNodeTo(ITreeNode node, string newName)
        {
            return true;
        }

        /// <summary>
        /// What may be done when the item (of the source node) is dropped on the target node.
        /// </summary>
        public virtual DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }

        /// <summary>
        /// What dragging the node may do; nothing unless a presenter allows it.
        /// </summary>
        public virtual DragOperations CanDrag(T nodeData)
        {
            return DragOperations.None;
        }

        /// <summary>
        /// Moves or copies the dropped item into the target; nothing unless a presenter allows drops.
        /// </summary>
        public virtual void OnDragDrop(object item, object sourceParentNodeData, T target, DragOperations operation)
        {
        }

        public virtual void OnNodeChecked(ITreeNode node)
        {
        }

        /// <summary>
        /// Whether the user may delete the node's data; not unless a presenter allows it.
        /// </summary>
        protected virtual bool CanRemove(T nodeData)
        {
            return false;
        }

        protected virtual bool RemoveNodeData(object parentNodeData, T nodeData)
        {
            return false;
        }

        bool ITreeNodePresenter.CanRemove(object nodeData)
        {
            return nodeData is T && CanRemove((T) nodeData);
        }

        bool ITreeNodePresenter.RemoveNodeData(object parentNodeData, object nodeData)
        {
            return RemoveNodeData(parentNodeData, (T) nodeData);
        }

        void ITreeNodePresenter.OnNodeRenamed(object nodeData, string newName)
        {
            OnNodeRenamed((T) nodeData, newName);
        }

        DragOperations ITreeNodePresenter.CanDrag(object nodeData)
        {
            return nodeData is T ? CanDrag((T) nodeData) : DragOperations.None;
        }

        void ITreeNodePresenter.OnDragDrop(object item, object sourceParentNodeData, object target, DragOperations operation)
        {
            OnDragDrop(item, sourceParentNodeData, (T) target, operation);
        }

        void ITreeNodePresenter.UpdateNode(ITreeNode parentNode, ITreeNode node, object nodeData)
        {
            UpdateNode(parentNode, node, (T) nodeData);
        }

        IEnumerable ITreeNodePresenter.GetChildNodeObjects(object parentNodeData, ITreeNode node)
        {
            return GetChildNodeObjects((T) parentNodeData, node);
        }
    }
}
