using System.Collections;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows the project with the items of its root folder.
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
            return project == null ? null : FolderNodePresenter.CreateAddNewItemMenu(Gui, project.RootFolder);
        }
    }
}
