/*
 * Saves WFD projects through the application's NHibernate project repository and opens them again.
 * The first test builds a project with the test network, a measure and a run case, then saves and
 * reopens it. It checks that references between items point to the opened objects, that outputs
 * survive and that the case reruns. It also checks that the opened project still reacts to changes
 * before a second save. The second test exports a WFD project and a text document to separate
 * project files, imports them back, and saves them together in one project.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Core;
using DalreNix.Plugins.CommonTools;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using WFDExplorer.EcologyKnowledgeBase;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class ProjectFileTest
    {
        [Fact]
        public void WfdProjectWithImportedNetworkAndRunCaseIsOpenedUnchanged()
        {
            using (var files = new TestNetwork())
            using (var app = new DalreNixApplication { ProjectRepositoryFactory = new NHibernateProjectRepositoryFactory() })
            {
                // The application must run before its data item infos and its project exist.
                app.Run();
                // The project is created through the data item info registered for WFDProject.
                var project = (WFDProject) app.DataItemInfos.Single(i => i.ValueType == typeof(WFDProject)).CreateData(app.Project.RootFolder);
                project.WorkingDirectory = files.Directory;
                app.Project.RootFolder.Add(project);
                files.ImportInto(project);
                var upperLake = project.WFDNetwork.SurfaceWaterUnits.First();
                var plant = upperLake.PointSources.Single();
                var measure = new PointSourceMeasureDefinition { Name = "Dephosphatation", SourceEmissionType = plant.SourceEmissionType };
                measure.SelectedObjects.Add(plant);
                project.MeasureDefinitions.Add(measure);
                var options = new CaseBuildOptions { Name = "Reference", CaseType = CaseType.Substances, Years = { [0] = 2015 }, MetricCollectionList = null,
                                                     CasePeriods = PeriodFactory.YearPeriodList(project.PeriodDefinitionSet.PeriodDefinitions) };
                options.Substances.Add(project.KnowledgeBaseModel.SupportedControlVariables.OfType<ISubstance>().Single(s => s.Name == "P"));
                var wfdCase = new CaseFactory().CreateCase(options, project);
                project.CaseFolder.Add(wfdCase);
                wfdCase.Initialize();
                wfdCase.Execute();
                var quality = wfdCase.Models.OfType<WaterQualityModel>().Single().OutputCoverages.Cast<WFDNetworkCoverage>().Single();
                // This is the first time step of P in the first unit, kept to compare with the
                // opened project's stored and rerun outputs.
                var phosphorus = (double) quality[quality.Time.Values[0], upperLake];

                var path = Path.Combine(files.Directory, "wfd.dsproj");
                app.SaveProjectAs(path);
                // Opening the saved file replaces the application's project, and the test expects
                // the objects read below to be new instances.
                app.OpenProject(path);

                var opened = app.Project.RootFolder.Items.OfType<WFDProject>().Single();
                Assert.NotSame(project, opened);
                var network = opened.WFDNetwork;
                Assert.Equal(project.WFDNetwork.WFDNodes.Select(n => n.Name), network.WFDNodes.Select(n => n.Name));
                Assert.Equal(2, network.WFDLinks.Count());
                var lakes = network.SurfaceWaterUnits.ToList();
                // Both units belong to WB1, so the opened units must point to one water body
                // object.
                Assert.Same(lakes[0].WaterBody, lakes[1].WaterBody);
                // The water type must resolve into the opened project's own knowledge base.
                Assert.Contains(lakes[0].WFDType, opened.KnowledgeBaseModel.SupportedWaterTypes);
                var openedPlant = lakes[0].PointSources.Single();
                // The plant's emission type must be the same instance as the one in the opened
                // project's list, and the measure must hold the opened plant itself.
                Assert.Same(opened.SourceEmissionTypes.Single(t => t.Name == plant.SourceEmissionType.Name), openedPlant.SourceEmissionType);
                var openedMeasure = (PointSourceMeasureDefinition) opened.MeasureDefinitions.Single();
                Assert.Same(openedPlant, openedMeasure.SelectedObjects.Single());
                var openedCase = opened.CaseFolder.Models.OfType<WFDCase>().Single();
                Assert.Equal("Reference", openedCase.Name);
                var openedQuality = openedCase.Models.OfType<WaterQualityModel>().Single().OutputCoverages.Cast<WFDNetworkCoverage>().Single();
                // The stored output must equal the original exactly, before any rerun.
                Assert.Equal(phosphorus, (double) openedQuality[openedQuality.Time.Values[0], lakes[0]]);

                // the opened case runs again
                openedCase.Initialize();
                openedCase.Execute();
                Assert.Equal(ActivityStatus.Done, openedCase.Status);
                // After the rerun, the value must match to ten decimals.
                Assert.Equal(phosphorus, (double) openedQuality[openedQuality.Time.Values[0], lakes[0]], 10);

                // the opened project follows its items again (a removed node leaves the measure; the project
                // tree hears of a new case), and is saved
                var changes = 0;
                ((ObraZo.Utils.Collections.INotifyCollectionChanged) app.Project).CollectionChanged += (s, e) => changes++;
                opened.CaseFolder.Add(new CaseFactory().CreateCase(options, opened));
                Assert.Equal(1, changes);
                // Removing the unit must still empty the measure's selection in the opened
                // project.
                network.Remove(lakes[0]);
                Assert.Empty(openedMeasure.SelectedObjects);
                app.SaveProject();
                app.OpenProject(path);
                // The network had three nodes, so after the removal and the save the reopened
                // network has two.
                Assert.Equal(2, app.Project.RootFolder.Items.OfType<WFDProject>().Single().WFDNetwork.WFDNodes.Count());
                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
            }
        }
    
        [Fact]
        public void WfdProjectAndTextDocumentExportedToProjectFilesAreImportedBack()
        {
            using (var files = new TestNetwork())
            using (var app = new DalreNixApplication { ProjectRepositoryFactory = new NHibernateProjectRepositoryFactory() })
            {
                app.Run();
                var project = (WFDProject) app.DataItemInfos.Single(i => i.ValueType == typeof(WFDProject)).CreateData(app.Project.RootFolder);
                app.Project.RootFolder.Add(project);
                files.ImportInto(project);
                var notes = new DataItem(new TextDocument { Name = "notes", Content = "dry summer" });
                app.Project.RootFolder.Add(notes);
                var exporter = app.FileExporters.OfType<ProjectItemExporter>().Single();
                var importer = app.FileImporters.OfType<ProjectImporter>().Single();
                // Imported items keep their data in the application's project data directory.
                importer.TargetDataDirectory = app.ProjectDataDirectory;

                Assert.True(exporter.Export(project, Path.Combine(files.Directory, "wfd.dsproj")));
                Assert.True(exporter.Export(notes, Path.Combine(files.Directory, "notes.dsproj")));
                // Exporting leaves the project where it was, in the root folder.
                Assert.Same(app.Project.RootFolder, project.Parent);
                // ImportItem returns a sequence of project items, and each file holds exactly one.
                var imported = (WFDProject) ((IEnumerable<IProjectItem>) importer.ImportItem(Path.Combine(files.Directory, "wfd.dsproj"))).Single();
                var importedNotes = (IDataItem) ((IEnumerable<IProjectItem>) importer.ImportItem(Path.Combine(files.Directory, "notes.dsproj"))).Single();

                Assert.NotSame(project, imported);
                // The project's items are compared by name, in order.
                Assert.Equal(project.Items.Select(i => i.Name), imported.Items.Select(i => i.Name));
                Assert.Equal(project.WFDNetwork.WFDNodes.Select(n => n.Name), imported.WFDNetwork.WFDNodes.Select(n => n.Name));
                Assert.Equal("dry summer", ((TextDocument) importedNotes.Value).Content);

                // the imported items are kept with the project
                project.CaseFolder.Add(importedNotes);
                app.Project.RootFolder.Add(imported);
                var path = Path.Combine(files.Directory, "all.dsproj");
                app.SaveProjectAs(path);
                app.OpenProject(path);
                // The original project comes first and the imported one second, in the order they
                // were added.
                var opened = app.Project.RootFolder.Items.OfType<WFDProject>().ToList();
                Assert.Equal(opened[0].WFDNetwork.WFDNodes.Select(n => n.Name), opened[1].WFDNetwork.WFDNodes.Select(n => n.Name));
                // The notes added to the original project's case folder are its only data item
                // after reopening.
                Assert.Equal("dry summer", ((TextDocument) opened[0].CaseFolder.DataItems.Single().Value).Content);
            }
        }
    }
}
