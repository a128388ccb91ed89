/*
 * Starts the full GUI on a fresh application and checks the project explorer. The tree's first
 * node shows the project, and the tree's context menu adds a new data item of a type that a plugin
 * registers. The Notes plugin is a Mono.Addins extension of IPlugin and offers a single data item
 * type, Note, in category "General". Each test closes the main window itself before the GUI and
 * the application are disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Plugins.ProjectExplorer;
using Mono.Addins;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreNix.Gui.Tests
{
    public class Note
    {
    }

    [Extension(typeof(IPlugin))]
    public class NotesApplicationPlugin : ApplicationPlugin
    {
        public override string Name { get { return "Notes"; } }
        public override string DisplayName { get { return Name; } }
        public override string Description { get { return ""; } }
        public override string Version { get { return "1.0"; } }
        public override string FileFormatVersion { get { return "1.0"; } }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            // CreateData ignores the owner it gets and always returns a new Note.
            yield return new DataItemInfo<Note> { Name = "Note", Category = "General", CreateData = owner => new Note() };
        }
    }

    public class DalreNixGuiTest
    {
        [Fact]
        public void MainWindowOpensShowingTheProjectInTheTree()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                // Pumps pending window messages so the window has been shown before Visible is
                // read.
                Application.DoEvents();

                Assert.True(gui.MainWindow.Visible);
                var treeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView.TreeView;
                // The root node carries the project twice: its name as the node text and the
                // project itself as the tag.
                Assert.Equal(application.Project.Name, treeView.Nodes[0].Text);
                Assert.Same(application.Project, treeView.Nodes[0].Tag);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void ProjectTreeContextMenuAddsNewItemOfRegisteredDataType()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var projectTreeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView;
                var projectNode = projectTreeView.TreeView.GetNodeByTag(application.Project);

                // Clicks the first entry under the first submenu of Add and expects it to create a
                // Note, which holds while that entry is the Note type. Afterwards the new item is
                // the root folder's only item, it is selected, and it has a node of its own.
                var addMenu = projectTreeView.CreateContextMenu(projectNode).Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Add");
                ((ToolStripMenuItem) addMenu.DropDownItems[0]).DropDownItems[0].PerformClick();
                Application.DoEvents();

                var dataItem = (IDataItem) application.Project.RootFolder.Items.Single();
                Assert.IsType<Note>(dataItem.Value);
                Assert.Same(dataItem, gui.Selection);
                Assert.NotNull(projectTreeView.TreeView.GetNodeByTag(dataItem));
                gui.MainWindow.Close();
            }
        }
    }
}
