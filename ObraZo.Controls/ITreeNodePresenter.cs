using System;
using System.Collections;

namespace ObraZo.Controls
{
    /// <summary>
    /// Shows data of one type (NodeTagType) in a tree view: text and image of its node, its child
    /// objects and its context menu.
    /// </summary>
    public interface ITreeNodePresenter
    {
        ITreeView TreeView { get; set; }

        Type NodeTagType { get; }

        void UpdateNode(ITreeNode parentNode, ITreeNode node, object nodeData);

        IEnumerable GetChildNodeObjects(object parentNodeData, ITreeNode node);

        IMenuItem GetContextMenu(ITreeNode sender, object nodeData);

        /// <summary>
        /// Called when the user checked or unchecked the node.
        /// </summary>
        void OnNodeChecked(ITreeNode node);

        bool CanRemove(object nodeData);

        /// <summary>
        /// Removes the data of a node from its parent's data; false when it was not removed.
        /// </summary>
        bool RemoveNodeData(object parentNodeData, object nodeData);

        /// <summary>
        /// Whether the user may edit the node's text (rename its data).
        /// </summary>
        bool CanRenameNode(ITreeNode node);

        bool CanRenameNodeTo(ITreeNode node, string newName);

        void OnNodeRenamed(object nodeData, string newName);

        /// <summary>
        /// What dragging the node's data may do.
        /// </summary>
        DragOperations CanDrag(object nodeData);

        /// <summary>
        /// What may be done when the item (of the source node) is dropped on the target node,
        /// of the operations the drag allows.
        /// </summary>
        DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations);

        /// <summary>
        /// Moves or copies the item, taken from the data of its parent node, into the target.
        /// </summary>
        void OnDragDrop(object item, object sourceParentNodeData, object target, DragOperations operation);
    }
}
