/*
 * Tree view of the computer's file system built on the presenter-driven TreeView. A ComputerInfo
 * is the root, and its presenter gives the ready drives' root folders. The folder presenter gives
 * subfolders, then the files matching SearchPattern, and file nodes show their names. Folders are
 * read only when their node is created or expanded, so SelectedFiles sees checked files only in
 * the part of the tree already loaded. ExpandTo walks from the root down, expanding each node on
 * the way to a path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ObraZo.Controls.Swf.TreeViewControls;
using TreeView = ObraZo.Controls.Swf.TreeViewControls.TreeView;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// The drives, folders and files of the computer (the files matching SearchPattern); the files
    /// checked are SelectedFiles. The files and folders are shown, not renamed.
    /// </summary>
    public class FileSystemTreeView : TreeView
    {
        public FileSystemTreeView()
        {
            SearchPattern = "*.*";
            CheckBoxes = true;
            NodePresenters.Add(new ComputerNodePresenter());
            NodePresenters.Add(new DirectoryNodePresenter(this));
            NodePresenters.Add(new FileNodePresenter());
            // Set last, because assigning Data builds the root node with the presenters registered
            // at that moment.
            Data = new ComputerInfo();
        }

        /// <summary>
        /// The computer whose file system is shown.
        /// </summary>
        public class ComputerInfo
        {
            public string HostName { get; set; }

            public override string ToString()
            {
                // Without a HostName the local machine's name is shown.
                return HostName ?? Environment.MachineName;
            }
        }

        /// <summary>
        /// The files shown (e.g. "*.asc").
        /// </summary>
        public string SearchPattern { get; set; }

        public Image Image { get; set; }

        /// <summary>
        /// The checked files.
        /// </summary>
        public IEnumerable<FileInfo> SelectedFiles
        {
            // The cast reaches the WinForms node collection, which also holds the empty
            // placeholder nodes. Their null Tag drops out with OfType, as do checked drive and
            // folder nodes.
            get { return AllNodes(((System.Windows.Forms.TreeView) this).Nodes).Where(n => n.Checked).Select(n => n.Tag).OfType<FileInfo>().ToList(); }
        }

        /// <summary>
        /// Expands the folders down to the path (a folder or file) and selects its node.
        /// </summary>
        public void ExpandTo(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            var fullPath = Path.GetFullPath(path);
            var nodes = ((System.Windows.Forms.TreeView) this).Nodes;
            System.Windows.Forms.TreeNode found = null;
            while (nodes.Count > 0)
            {
                // At each level the first node whose file or folder contains or equals the path is
                // taken.
                var next = nodes.OfType<System.Windows.Forms.TreeNode>().FirstOrDefault(n => n.Tag is FileSystemInfo && IsOnPath((FileSystemInfo) n.Tag, fullPath));
                if (next == null && found == null)
                {
                    // Only when nothing has matched yet at the top level: the computer node is
                    // entered so the next pass searches the drives.
                    next = nodes.OfType<System.Windows.Forms.TreeNode>().FirstOrDefault(n => n.Tag is ComputerInfo);
                }
                if (next == null)
                {
                    break;
                }
                found = next;
                // Expanding is what loads a node's children, so the next pass has nodes to search.
                next.Expand();
                nodes = next.Nodes;
            }
            // found is the deepest match. E.g. for C:\Data\a.txt the walk goes computer, C:\,
            // Data, a.txt, or stops at the last folder that matches.
            if (found != null)
            {
                ((System.Windows.Forms.TreeView) this).SelectedNode = found;
            }
        }

        private static bool IsOnPath(FileSystemInfo info, string fullPath)
        {
            var name = info.FullName.TrimEnd(Path.DirectorySeparatorChar);
            // Comparisons are case-sensitive. The trailing separator is trimmed, so a root "C:\"
            // gives "C:" and matches "C:\Data" by the prefix "C:\". Adding the separator keeps
            // folder "C:\Data" from matching "C:\Database". When the name is only separators, as a
            // root "/", trimming leaves it empty and the full name itself is the prefix.
            return fullPath == info.FullName || fullPath == name || fullPath.StartsWith(name + Path.DirectorySeparatorChar) || name.Length == 0 && fullPath.StartsWith(info.FullName);
        }

        private static IEnumerable<System.Windows.Forms.TreeNode> AllNodes(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private class ComputerNodePresenter : TreeViewNodePresenterBase<ComputerInfo>
        {
            public override void UpdateNode(ITreeNode parentNode, ITreeNode node, ComputerInfo nodeData)
            {
                node.Text = nodeData.ToString();
            }

            public override IEnumerable GetChildNodeObjects(ComputerInfo parentNodeData, ITreeNode node)
            {
                // Drives that aren't ready are left out, and roots sharing a full name are shown
                // once.
                return DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory).GroupBy(d => d.FullName).Select(g => g.First()).ToList();
            }

            public override bool CanRenameNode(ITreeNode node)
            {
                return false;
            }
        }

        private class DirectoryNodePresenter : TreeViewNodePresenterBase<DirectoryInfo>
        {
            private readonly FileSystemTreeView treeView;

            public DirectoryNodePresenter(FileSystemTreeView treeView)
            {
                this.treeView = treeView;
            }

            public override void UpdateNode(ITreeNode parentNode, ITreeNode node, DirectoryInfo nodeData)
            {
                // Drive roots have no parent, so they show their full name, e.g. "C:\".
                node.Text = nodeData.Parent == null ? nodeData.FullName : nodeData.Name;
            }

            public override IEnumerable GetChildNodeObjects(DirectoryInfo parentNodeData, ITreeNode node)
            {
                try
                {
                    // Folders come first, then files, each sorted by name. SearchPattern is read
                    // at each call, so a change shows in folders loaded or refreshed afterwards.
                    return parentNodeData.GetDirectories().OrderBy(d => d.Name).Cast<FileSystemInfo>()
                                         .Concat(parentNodeData.GetFiles(treeView.SearchPattern).OrderBy(f => f.Name)).ToList();
                }
                catch (Exception)
                {
                    // folders that cannot be read show no contents
                    return new FileSystemInfo[0];
                }
            }

            public override bool CanRenameNode(ITreeNode node)
            {
                return false;
            }
        }

        private class FileNodePresenter : TreeViewNodePresenterBase<FileInfo>
        {
            public override void UpdateNode(ITreeNode parentNode, ITreeNode node, FileInfo nodeData)
            {
                node.Text = nodeData.Name;
            }

            public override bool CanRenameNode(ITreeNode node)
            {
                return false;
            }
        }
    }
}
