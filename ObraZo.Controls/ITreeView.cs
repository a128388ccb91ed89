using System.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// A tree view showing an object and the objects below it through node presenters.
    /// </summary>
    public interface ITreeView
    {
        /// <summary>
        /// The object shown in the root node.
        /// </summary>
        object Data { get; set; }

        ICollection<ITreeNodePresenter> NodePresenters { get; }

        ITreeNodePresenter GetTreeViewNodePresenter(object nodeData);

        ITreeNode GetNodeByTag(object tag);

        /// <summary>
        /// Brings the loaded nodes in line with their data.
        /// </summary>
        void Refresh();
    }
}
