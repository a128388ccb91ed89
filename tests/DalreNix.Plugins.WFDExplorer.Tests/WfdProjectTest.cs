/*
 * Starts the application, checks that the WFD explorer plugin is active and that its default
 * working directory lies under the user settings directory, then builds a WFDProject through the
 * data item info registered for that type. It then checks the project's defaults: seven emission
 * types, supported water types, three folders, a network and a cost report. Once the project is
 * added, the same owner check on the root folder fails, so a project holds at most one.
 */
using System.Linq;
using DalreNix.Core;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Models;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class WfdProjectTest
    {
        [Fact]
        public void WfdProjectAddedThroughTheApplicationPluginHasEmissionTypesKnowledgeBaseAndFolders()
        {
            using (var app = new DalreNixApplication())
            {
                app.Run();
                var plugin = app.Plugins.OfType<WfdExplorerApplicationPlugin>().Single();
                Assert.True(plugin.IsActive);
                Assert.StartsWith(app.GetUserSettingsDirectoryPath(), WaterFlowModelApi.DefaultWorkingDirectory);

                var info = app.DataItemInfos.Single(i => i.ValueType == typeof(WFDProject));
                var root = app.Project.RootFolder;
                Assert.True(info.AdditionalOwnerCheck(root));
                var wfdProject = (WFDProject) info.CreateData(root);
                root.Add(wfdProject);

                Assert.Equal(7, wfdProject.SourceEmissionTypes.Count);
                Assert.Equal("Agriculture", wfdProject.SourceEmissionTypes[0].Name);
                Assert.NotEmpty(wfdProject.KnowledgeBaseModel.SupportedWaterTypes);
                Assert.Equal(new[] { "General data", "Project data", "Cases" }, wfdProject.Folders.Select(f => f.Name));
                Assert.NotNull(wfdProject.WFDNetwork);
                Assert.NotNull(wfdProject.MeasureCostReport);
                // The case folder is the third and last of the three folders.
                Assert.Same(wfdProject.CaseFolder, wfdProject.Folders.Last());

                // one WFD project in a project
                Assert.False(info.AdditionalOwnerCheck(root));
            }
        }
    }
}
