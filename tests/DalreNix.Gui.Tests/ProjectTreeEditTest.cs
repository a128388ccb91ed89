/*
 * Drives editing in the project tree through the tree's own controls. The tests rename a folder by
 * editing its node label, delete a data item from the context menu, and drag a data item onto
 * another folder with and without Ctrl. xUnit creates a new instance for each test, so every test
 * gets its own application and running GUI from the constructor and closes them in Dispose. Memo
 * values can be cloned, which a copy made by dragging needs in order to get a value of its own.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Plugins.ProjectExplorer;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using Xunit;
using TreeView = ObraZo.Controls.Swf.TreeViewControls.TreeView;

namespace DalreNix.Gui.Tests
{
    public class Memo : ICloneable
    {
        public string Text { get; set; }

        /// <summary>
        /// Returns a new memo with the same text, so a copy and its original hold distinct values.
        /// </summary>
        public object Clone()
        {
            return new Memo { Text = Text };
        }
    }

    public class ProjectTreeEditTest : IDisposable
    {
        private readonly DalreNixApplication application = new DalreNixApplication();
        private readonly DalreNixGui gui;
        private readonly ProjectTreeView projectTreeView;

        public ProjectTreeEditTest()
        {
            gui = new DalreNixGui(application);
            gui.Run();
            projectTreeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView;
        }

        /// <summary>
        /// Closes the main window before disposing the GUI, and disposes the GUI before the
        /// application it was built on.
        /// </summary>
        public void Dispose()
        {
            gui.MainWindow.Close();
            gui.Dispose();
            application.Dispose();
        }

        [Fact]
        public void FolderIsRenamedByEditingItsNodeUnlessItsFolderIsReadOnly()
        {
            var folder = new Folder("input");
            var fixedFolder = new Folder("fixed") { ReadOnly = true };
            fixedFolder.Add(new Folder("inner"));
            application.Project.RootFolder.Add(folder);
            application.Project.RootFolder.Add(fixedFolder);

            var node = (System.Windows.Forms.TreeNode) projectTreeView.TreeView.GetNodeByTag(folder, false);
            node.BeginEdit();
            // While a label is edited, the tree shows exactly one visible text box as its editor,
            // and setting that box's text stands for typing the new name.
            projectTreeView.TreeView.Controls.OfType<TextBox>().Single(t => t.Visible).Text = "measurements";
            // Passing false ends the edit without cancelling it, so the typed name is applied to
            // both the folder and the node.
            node.EndEdit(false);

            Assert.Equal("measurements", folder.Name);
            Assert.Equal("measurements", node.Text);
            var innerNode = (System.Windows.Forms.TreeNode) projectTreeView.TreeView.GetNodeByTag(fixedFolder.Items[0], false);
            // The inner folder lies in a read-only folder, so the tree refuses to start editing
            // its node.
            innerNode.BeginEdit();
            Assert.False(innerNode.IsEditing);
        }

        [Fact]
        public void DeleteInContextMenuRemovesTheDataItemFromItsFolder()
        {
            var dataItem = new DataItem(new Memo(), "memo");
            var kept = new DataItem(new Memo(), "kept");
            application.Project.RootFolder.Add(dataItem);
            application.Project.RootFolder.Add(kept);
            // Lets the tree build nodes for the items just added before a node is looked up.
            Application.DoEvents();

            var node = projectTreeView.TreeView.GetNodeByTag(dataItem, false);
            projectTreeView.CreateContextMenu(node).Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Delete").PerformClick();

            // Only the other item stays in the folder, the deleted item loses its node, and its
            // owner is cleared.
            Assert.Equal(new IProjectItem[] { kept }, application.Project.RootFolder.Items);
            Assert.Null(projectTreeView.TreeView.GetNodeByTag(dataItem));
            Assert.Null(dataItem.Owner);
        }

        [Fact]
        public void DataItemDraggedWithCtrlIsCopiedIntoTheFolderAndWithoutIsMoved()
        {
            var source = new Folder("source");
            var target = new Folder("target");
            var dataItem = new DataItem(new Memo { Text = "dry summer" }, "memo");
            source.Add(dataItem);
            application.Project.RootFolder.Add(source);
            application.Project.RootFolder.Add(target);
            Application.DoEvents();

            // With Ctrl the drop copies. The target gets a new data item with the same name and a
            // cloned memo, while the original stays in the source.
            DragAndDrop(dataItem, target, true);

            var copy = (IDataItem) target.Items.Single();
            Assert.NotSame(dataItem, copy);
            Assert.Equal("memo", copy.Name);
            Assert.Equal("dry summer", ((Memo) copy.Value).Text);
            Assert.NotSame(dataItem.Value, copy.Value);
            Assert.Same(dataItem, source.Items.Single());

            // Without Ctrl the same item is moved. It leaves the source, is appended after the
            // copy in the target, and the target becomes its owner.
            DragAndDrop(dataItem, target, false);

            Assert.Empty(source.Items);
            Assert.Equal(new IProjectItem[] { copy, dataItem }, target.Items);
            Assert.Same(target, dataItem.Owner);
        }

        /// <summary>
        /// The drag of the item's node over the target's node and its drop there, as the tree
        /// gets them from the mouse (Ctrl held or not).
        /// </summary>
        private void DragAndDrop(object item, object target, bool ctrl)
        {
            var treeView = projectTreeView.TreeView;
            var sourceNode = treeView.GetNodeByTag(item, false);
            var targetNode = (System.Windows.Forms.TreeNode) treeView.GetNodeByTag(target, false);
            // Aims at a point 2 pixels inside the left edge of the target node and halfway down
            // it. The point is converted to screen coordinates because drag event arguments carry
            // the mouse position that way.
            var point = treeView.PointToScreen(new Point(targetNode.Bounds.X + 2, targetNode.Bounds.Y + targetNode.Bounds.Height / 2));
            // Key state 8 is the Ctrl key in Windows Forms. Both copy and move are allowed, and
            // the effect starts as None, so the tree has to choose it.
            var args = new DragEventArgs(new DataObject(sourceNode), ctrl ? 8 : 0, point.X, point.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);

            // Both handlers are protected, so they are called by reflection with the same
            // arguments. OnDragOver has to set Copy with Ctrl and Move without before the drop is
            // performed.
            typeof(TreeView).GetMethod("OnDragOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(treeView, new object[] { args });
            Assert.Equal(ctrl ? DragDropEffects.Copy : DragDropEffects.Move, args.Effect);
            typeof(TreeView).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(treeView, new object[] { args });
        }
    }
}
