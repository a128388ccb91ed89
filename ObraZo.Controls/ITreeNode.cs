using System.Collections.Generic;
using System.Drawing;

namespace ObraZo.Controls
{
    /// <summary>
    /// A node of a tree view; its Tag is the data it shows.
    /// </summary>
    public interface ITreeNode
    {
        string Text { get; set; }

        Image Image { get; set; }

        object Tag { get; set; }

        ITreeNode Parent { get; }

        IList<ITreeNode> Nodes { get; }

        bool Checked { get; set; }

        bool ShowCheckBox { get; set; }

        Color ForegroundColor { get; set; }

        ITreeView TreeView { get; }

        /// <summary>
        /// The presenter that shows the node's data.
        /// </summary>
        ITreeNodePresenter Presenter { get; }

        void Collapse();

        void Collapse(bool ignoreChildren);
    }
}
