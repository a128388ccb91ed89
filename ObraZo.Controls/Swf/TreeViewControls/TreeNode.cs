/*
 * WinForms tree node holding its object in Tag, the presenter that fills it, and a flag the owning
 * TreeView sets once the real child nodes exist. Parent and Nodes show only ITreeNode nodes, so
 * the empty placeholder child of an unloaded node stays hidden; ChildNodes gives the owner the raw
 * collection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// A node of the tree view; its children are made when it is first expanded.
    /// </summary>
    public class TreeNode : System.Windows.Forms.TreeNode, ITreeNode
    {
        private Image image;

        public TreeNode(TreeView treeView, ITreeNodePresenter presenter, object tag)
        {
            OwnerTreeView = treeView;
            Presenter = presenter;
            Tag = tag;
        }

        public ITreeNodePresenter Presenter { get; private set; }

        /// <summary>
        /// True when the child nodes were made.
        /// </summary>
        public bool IsLoaded { get; set; }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                // Registers the image in the owner's ImageList and uses the same key whether or
                // not the node is selected; null leaves no key.
                ImageKey = SelectedImageKey = OwnerTreeView.GetImageKey(value);
            }
        }

        public bool ShowCheckBox { get; set; }

        public Color ForegroundColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        public new ITreeNode Parent
        {
            get { return base.Parent as ITreeNode; }
        }

        public new IList<ITreeNode> Nodes
        {
            // A new list each call, so adding to it doesn't change the tree.
            get { return base.Nodes.OfType<ITreeNode>().ToList(); }
        }

        public new ITreeView TreeView
        {
            get { return OwnerTreeView; }
        }

        internal TreeView OwnerTreeView { get; private set; }

        internal System.Windows.Forms.TreeNodeCollection ChildNodes
        {
            get { return base.Nodes; }
        }
    }
}
