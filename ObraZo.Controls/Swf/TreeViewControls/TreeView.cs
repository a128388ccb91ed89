/*
 * Tree view that builds its nodes from Data: each object gets the presenter registered for its
 * type, which sets the node's text and gives its child objects. Children are made lazily. A node
 * whose presenter gives any child gets an empty placeholder node so it shows an expander, and
 * OnBeforeExpand replaces that with real nodes. Only the Data object itself is subscribed; when it
 * raises PropertyChanged or CollectionChanged a refresh is queued. RefreshNode then re-syncs each
 * loaded node with its presenter's current child list by reference, keeping nodes whose objects
 * stay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// Tree view showing its Data and the objects below it; each object is shown by the node
    /// presenter registered for its type. The nodes follow the changes the data raises.
    /// </summary>
    public partial class TreeView : System.Windows.Forms.TreeView, ITreeView
    {
        /// <summary>
        /// An EventedList, so a presenter added here is told its tree view.
        /// </summary>
        private readonly EventedList<ITreeNodePresenter> nodePresenters = new EventedList<ITreeNodePresenter>();
        /// <summary>
        /// One key per image object, so an image shared by many nodes is added to the ImageList
        /// once.
        /// </summary>
        private readonly Dictionary<Image, string> imageKeys = new Dictionary<Image, string>();
        private object data;
        /// <summary>
        /// Set while a refresh is queued, so further changes don't queue another.
        /// </summary>
        private bool refreshPending;
        /// <summary>
        /// True while Refresh re-syncs nodes; OnAfterSelect stays silent then.
        /// </summary>
        private bool refreshing;

        public TreeView()
        {
            // A 32-bit color depth keeps the alpha channel of images.
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            HideSelection = false;
            nodePresenters.CollectionChanged += NodePresentersCollectionChanged;
        }

        public ICollection<ITreeNodePresenter> NodePresenters
        {
            get { return nodePresenters; }
        }

        /// <summary>
        /// Right mouse click selects the node under the mouse.
        /// </summary>
        public bool SelectNodeOnRightMouseClick { get; set; }

        public object Data
        {
            get { return data; }
            set
            {
                // The old data is released first so it no longer triggers refreshes.
                Unsubscribe(data);
                data = value;
                Subscribe(data);

                // All nodes are rebuilt; none of the old tree is kept.
                base.Nodes.Clear();
                if (data != null)
                {
                    var rootNode = CreateNode(null, data, n => base.Nodes.Add(n));
                    // loaded here: expanding a node of a tree without a handle does not load it
                    if (!rootNode.IsLoaded)
                    {
                        LoadChildNodes(rootNode);
                    }
                    // Expanded so the top level of the data shows at once.
                    rootNode.Expand();
                }
            }
        }

        /// <summary>
        /// The presenter registered for the exact type of the data, else the one for the nearest
        /// base type or interface.
        /// </summary>
        public ITreeNodePresenter GetTreeViewNodePresenter(object nodeData)
        {
            if (nodeData == null)
            {
                return null;
            }

            var type = nodeData.GetType();
            // A presenter for the exact type wins over all others.
            var exact = nodePresenters.FirstOrDefault(p => p.NodeTagType == type);
            if (exact != null)
            {
                return exact;
            }

            var candidates = nodePresenters.Where(p => p.NodeTagType.IsAssignableFrom(type)).ToList();
            // Of the presenters whose type the data fits, the one no other candidate derives from
            // is taken. E.g. with presenters for object and FileSystemInfo, a DirectoryInfo gets
            // the FileSystemInfo one. With two unrelated interfaces the first registered wins;
            // with none, the result is null and the node shows ToString.
            return candidates.FirstOrDefault(p => !candidates.Any(o => o != p && p.NodeTagType.IsAssignableFrom(o.NodeTagType)));
        }

        public ITreeNode GetNodeByTag(object tag)
        {
            // Searches only nodes already made; objects below unloaded nodes aren't found.
            return AllNodes(base.Nodes).FirstOrDefault(n => ReferenceEquals(n.Tag, tag));
        }

        public override void Refresh()
        {
            // Cleared first, so a change raised during this refresh queues another.
            refreshPending = false;
            BeginUpdate();
            refreshing = true;
            var selected = base.SelectedNode;
            try
            {
                foreach (var node in base.Nodes.OfType<TreeNode>().ToList())
                {
                    RefreshNode(node);
                }
                // A selected node removed by the re-sync is no longer in a tree, so the selection
                // is cleared.
                if (selected != null && selected.TreeView == null)
                {
                    base.SelectedNode = null;
                }
            }
            finally
            {
                refreshing = false;
                EndUpdate();
            }
            // Repaints after EndUpdate.
            base.Refresh();
        }

        /// <summary>
        /// A selected node the tree replaces while it follows a change of the data leaves no node
        /// selected, and no other node is announced as selected: the selection stays what it was.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (!refreshing)
            {
                base.OnAfterSelect(e);
            }
        }

        internal string GetImageKey(Image image)
        {
            if (image == null)
            {
                return null;
            }

            string key;
            if (!imageKeys.TryGetValue(image, out key))
            {
                // Keyed by the object's identity hash rather than by Image equality, e.g. "12345".
                key = RuntimeHelpers.GetHashCode(image).ToString();
                imageKeys[image] = key;
                ImageList.Images.Add(key, image);
            }
            return key;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            var node = e.Node as TreeNode;
            if (node != null && !node.IsLoaded)
            {
                // Loaded before the base call, so handlers see the real children.
                LoadChildNodes(node);
            }
            base.OnBeforeExpand(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right && SelectNodeOnRightMouseClick)
            {
                // Selected before the base call, so click handlers see the node selected.
                base.SelectedNode = e.Node;
            }
            base.OnNodeMouseClick(e);
        }

        /// <summary>
        /// Makes the node of the data and attaches it (to its parent) before its presenter fills it,
        /// so the presenter finds the node's parent.
        /// </summary>
        private TreeNode CreateNode(TreeNode parentNode, object nodeData, Action<TreeNode> attach)
        {
            var presenter = GetTreeViewNodePresenter(nodeData);
            var node = new TreeNode(this, presenter, nodeData);
            attach(node);
            UpdateNode(parentNode, node);
            // The presenter's child list is fetched here only to know whether an expander is
            // needed.
            if (GetChildNodeObjects(node).Any())
            {
                node.ChildNodes.Add(new System.Windows.Forms.TreeNode());
            }
            else
            {
                // Nodes without children count as loaded, so expanding them does nothing.
                node.IsLoaded = true;
            }
            return node;
        }

        private void UpdateNode(TreeNode parentNode, TreeNode node)
        {
            if (node.Presenter != null)
            {
                node.Presenter.UpdateNode(parentNode, node, node.Tag);
            }
            else
            {
                // Without a presenter the node shows the object's ToString; Tag is not null here,
                // since null objects never get nodes.
                node.Text = node.Tag.ToString();
            }
        }

        private static IEnumerable<object> GetChildNodeObjects(TreeNode node)
        {
            if (node.Presenter == null)
            {
                return Enumerable.Empty<object>();
            }
            var children = node.Presenter.GetChildNodeObjects(node.Tag, node);
            // A null list counts as empty, and null entries are dropped.
            return children == null ? Enumerable.Empty<object>() : children.Cast<object>().Where(c => c != null);
        }

        private void LoadChildNodes(TreeNode node)
        {
            // Clearing removes the placeholder before the real nodes are added.
            node.ChildNodes.Clear();
            foreach (var child in GetChildNodeObjects(node))
            {
                CreateNode(node, child, n => node.ChildNodes.Add(n));
            }
            node.IsLoaded = true;
        }

        /// <summary>
        /// Updates the node, keeps the child nodes whose objects are still there, removes the
        /// others and adds nodes for new objects, in the order the presenter gives them.
        /// </summary>
        private void RefreshNode(TreeNode node)
        {
            UpdateNode(node.Parent as TreeNode, node);

            // Unloaded nodes aren't filled; they only get a placeholder once their presenter gives
            // children, so they can be expanded.
            if (!node.IsLoaded)
            {
                if (node.ChildNodes.Count == 0 && GetChildNodeObjects(node).Any())
                {
                    node.ChildNodes.Add(new System.Windows.Forms.TreeNode());
                }
                return;
            }

            var children = GetChildNodeObjects(node).ToList();
            var existing = node.ChildNodes.OfType<TreeNode>().ToList();
            // Matching is by reference, so an object replaced by an equal but distinct instance
            // gets a new node.
            foreach (var childNode in existing.Where(n => !children.Any(c => ReferenceEquals(c, n.Tag))))
            {
                childNode.Remove();
            }

            // Nodes are put in the presenter's order: with objects [A, C, B] and nodes [A, B], A
            // stays at 0, a node for C is inserted at 1, and B is already at 2.
            for (var i = 0; i < children.Count; i++)
            {
                var childNode = node.ChildNodes.OfType<TreeNode>().FirstOrDefault(n => ReferenceEquals(n.Tag, children[i]));
                if (childNode == null)
                {
                    var index = i;
                    CreateNode(node, children[i], n => node.ChildNodes.Insert(index, n));
                    // Nodes just made are filled by CreateNode and need no re-sync.
                    continue;
                }
                if (childNode.Index != i)
                {
                    childNode.Remove();
                    node.ChildNodes.Insert(i, childNode);
                }
                // Kept nodes are re-synced in turn, keeping their loaded children and expansion.
                RefreshNode(childNode);
            }
        }

        private static IEnumerable<ITreeNode> AllNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (var node in nodes.OfType<TreeNode>())
            {
                yield return node;
                foreach (var child in AllNodes(node.ChildNodes))
                {
                    yield return child;
                }
            }
        }

        private void NodePresentersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var presenter = e.Item as ITreeNodePresenter;
            if (presenter != null && e.Action == NotifyCollectionChangeAction.Add)
            {
                // Only additions set the tree view.
                presenter.TreeView = this;
            }
        }

        private void Subscribe(object value)
        {
            var propertyChanged = value as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged += DataPropertyChanged;
            }
            var collectionChanged = value as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged += DataCollectionChanged;
            }
        }

        private void Unsubscribe(object value)
        {
            var propertyChanged = value as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged -= DataPropertyChanged;
            }
            var collectionChanged = value as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= DataCollectionChanged;
            }
        }

        private void DataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RequestRefresh();
        }

        private void DataCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Many changes in a row give one refresh, on the control's thread.
        /// </summary>
        private void RequestRefresh()
        {
            if (IsDisposed)
            {
                return;
            }
            if (!IsHandleCreated)
            {
                // Without a handle BeginInvoke can't post, so the refresh runs at once on the
                // calling thread.
                Refresh();
                return;
            }
            if (refreshPending)
            {
                return;
            }
            refreshPending = true;
            // BeginInvoke runs Refresh later on the control's thread, after the current burst of
            // changes.
            BeginInvoke(new Action(Refresh));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Released so the data no longer calls into a disposed control; RequestRefresh
                // also returns once the control is disposed.
                Unsubscribe(data);
            }
            base.Dispose(disposing);
        }
    }
}
