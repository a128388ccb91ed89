/*
 * Adds a project tree tool window. On activation it creates the tree, gives it the node presenters
 * of every gui plugin, shows the current project, and follows the application's ProjectOpened
 * event to show each newly opened project. Deactivation undoes these steps in reverse. The plugin
 * also supplies presenters for projects, folders, data items and composite models, plus property
 * views for projects and folders.
 */
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.ProjectExplorer.NodePresenters;
using Mono.Addins;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.ProjectExplorer
{
    /// <summary>
    /// Shows the application's project in a tree (a tool window on the left), with the node
    /// presenters of all gui plugins.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class ProjectExplorerGuiPlugin : GuiPlugin
    {
        public override string Name
        {
            get { return "Project Explorer"; }
        }

        public override string DisplayName
        {
            get { return "Project Explorer"; }
        }

        public override string Description
        {
            get { return "Shows the project in a tree"; }
        }

        public override string FileFormatVersion
        {
            get { return "1.0.0.0"; }
        }

        public ProjectTreeView ProjectTreeView { get; private set; }

        public override void Activate()
        {
            base.Activate();

            ProjectTreeView = new ProjectTreeView(Gui);
            // Presenters come from all loaded gui plugins, this one included, so the data types of
            // other plugins appear in the same tree.
            foreach (var presenter in Gui.Plugins.SelectMany(p => p.GetProjectTreeViewNodePresenters()))
            {
                ProjectTreeView.TreeView.NodePresenters.Add(presenter);
            }
            ProjectTreeView.Data = Gui.Application.Project;
            Gui.Application.ProjectOpened += ApplicationProjectOpened;

            Gui.ToolWindowViews.Add(ProjectTreeView, ViewLocation.Left);
        }

        public override void Deactivate()
        {
            // Null means Activate never ran or Deactivate already ran, so there is nothing to
            // undo.
            if (ProjectTreeView != null)
            {
                // Unsubscribing before disposal keeps ApplicationProjectOpened from setting data
                // on a disposed view.
                Gui.Application.ProjectOpened -= ApplicationProjectOpened;
                Gui.ToolWindowViews.Remove(ProjectTreeView);
                ProjectTreeView.Dispose();
                ProjectTreeView = null;
            }

            base.Deactivate();
        }

        public override IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            yield return new ProjectNodePresenter(this);
            yield return new FolderNodePresenter(this);
            yield return new DataItemNodePresenter(this);
            yield return new CompositeModelNodePresenter(this);
        }

        public override IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield return new PropertyInfo<Project, ProjectProperties>();
            yield return new PropertyInfo<Folder, FolderProperties>();
        }

        /// <summary>
        /// The handler is subscribed only while ProjectTreeView exists, so the view is never null
        /// here.
        /// </summary>
        private void ApplicationProjectOpened(Project project)
        {
            ProjectTreeView.Data = project;
        }
    }
}
