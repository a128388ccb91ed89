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
    }
}
