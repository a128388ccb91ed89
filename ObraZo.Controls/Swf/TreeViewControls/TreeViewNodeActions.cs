using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// The nodes as tree nodes of the framework, and what the node presenters do when a node is
    /// checked or deleted (Delete key).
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
            if (e.KeyCode == Keys.Delete && node != null && node.Presenter != null && node.Presenter.CanRemove(node.Tag))
            {
                var parent = node.Parent;
                if (node.Presenter.RemoveNodeData(parent != null ? parent.Tag : null, node.Tag))
                {
                    Refresh();
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Owner drawn trees draw their nodes as usual.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawNode(e);
        }
    }
}
