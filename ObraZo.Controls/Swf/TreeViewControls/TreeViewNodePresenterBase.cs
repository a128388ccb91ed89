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
        /// Whether the user may rename the node; not unless a presenter allows it.
        /// </summary>
        public virtual bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        /// <summary>
        /// Gives the data of a renamed node its new name.
        /// </summary>
        public virtual void OnNodeRenamed(T nodeData, string newName)
        {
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
