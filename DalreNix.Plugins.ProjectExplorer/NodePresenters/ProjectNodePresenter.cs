/*
 * Presents a Project in the project tree. Its children are the items of its root folder, and its
 * context menu, drop checks and drops are all handed to FolderNodePresenter with that root folder.
 * The project node therefore behaves like its root folder apart from its label and icon.
 */
using System.Collections;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows the project with the items of its root folder; items dropped on it go into the root
    /// folder. It is named after its file, not in the tree.
    /// </summary>
    public class ProjectNodePresenter : TreeViewNodePresenterBaseForPluginGui<Project>
    {
        public ProjectNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, Project project)
        {
            node.Text = project.Name;
            node.Image = Resources.Project;
        }

        public override IEnumerable GetChildNodeObjects(Project parentNodeData, ITreeNode node)
        {
            return parentNodeData.RootFolder.Items;
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            var project = nodeData as Project;
            // Data that is not a project gets no menu.
            return project == null ? null : FolderNodePresenter.CreateAddNewItemMenu(Gui, project.RootFolder);
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            // The project's name cannot be edited in the tree.
            return false;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            var project = targetNode.Tag as Project;
            // The target node's tag is checked rather than assumed, so anything that is not a
            // project gives None.
            return project == null ? DragOperations.None : FolderNodePresenter.CanDropInto(project.RootFolder, item, validOperations);
        }

        public override void OnDragDrop(object item, object sourceParentNodeData, Project target, DragOperations operation)
        {
            // The item must be an IProjectItem, or the cast throws.
            FolderNodePresenter.DropInto(target.RootFolder, (IProjectItem) item, operation);
        }
    }
}
