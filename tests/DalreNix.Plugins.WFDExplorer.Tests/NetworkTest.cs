/*
 * Checks the network's CSV import against its CSV export, and checks its validation. The first
 * test reads the test network and checks its nodes, links, sources, emissions and decision tree
 * data. It then exports all parts to CSV files, reads them into a fresh project with the same
 * importers, and compares the two networks. The second test makes a valid network invalid by
 * setting a unit's volume to zero and checks the error reported.
 */
using System.IO;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Extensions;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class NetworkTest
    {
        [Fact]
        public void NetworkImportedFromCsvFilesIsExportedToCsvFilesAndImportedAgain()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject();
                files.ImportInto(project);
                var network = project.WFDNetwork;

                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
                // Nodes list the surface water units before the drainage basin, in import order.
                Assert.Equal(new[] { "S1", "S2", "B1" }, network.WFDNodes.Select(n => n.Name));
                Assert.Equal("WB1", network.WaterBodies.Single().Name);
                Assert.Equal(new[] { "L1", "L2" }, network.WFDLinks.Select(l => l.Name));
                // The second link's flow is given as a percentage.
                Assert.True(network.WFDLinks.Last().Flows.Single().IsPercentage);
                var upperLake = network.SurfaceWaterUnits.First();
                Assert.Equal("Treatment plant", upperLake.PointSources.Single().LongName);
                Assert.Equal(new[] { 500f, 5000f }, upperLake.PointSources.Single().Emissions.Select(e => e.Value));
                Assert.Equal(3, network.DrainageBasins.Single().DiffuseSources.Single().Emissions.Count);
                var shore = project.KnowledgeBaseModel.SupportedControlVariables.Single(v => v.Name == "Shore");
                // The first unit's decision tree data holds 2 for Shore in 2015, while the copy's
                // last unit is checked below for 1.
                Assert.Equal(2f, ((DecisionTreeData) upperLake.EcologicalData).EcologicalFunction[2015, shore]);

                var exporter = new WFDNetworkFileExporter();
                // Every export flag is set, so each file read back below gets written.
                var all = WFDExportFlag.Swus | WFDExportFlag.Basins | WFDExportFlag.Links | WFDExportFlag.InternalFlows | WFDExportFlag.PointSources |
                          WFDExportFlag.PointSourceEmissions | WFDExportFlag.DiffuseSourceEmissions | WFDExportFlag.EcologicalVariables;
                var exportDirectory = Directory.CreateDirectory(Path.Combine(files.Directory, "export")).FullName;
                exporter.Configure(all, exportDirectory, true);
                // Export must report success before the copy is built from its files.
                Assert.True(exporter.Export(network, null));

                // the exported files are read back by the importers of the network import view
                var copy = new WFDProject();
                var copyNetwork = copy.WFDNetwork;
                // Units and basins are read first, so the files that name nodes can find them.
                Importers.NodeImporter.ImportData(Path.Combine(exportDirectory, "Swu.csv"), typeof(DataObjects.Network.Nodes.SurfaceWaterUnit), copy, null);
                Importers.NodeImporter.ImportData(Path.Combine(exportDirectory, "Basins.csv"), typeof(DataObjects.Network.Nodes.DrainageBasin), copy, null);
                Importers.NetworkImporter.ImportLinks(Path.Combine(exportDirectory, "Links.csv"), copyNetwork, null);
                Importers.NetworkImporter.ImportInternalFlows(Path.Combine(exportDirectory, "Flows.csv"), copyNetwork, null);
                Importers.NetworkImporter.ImportPointSources(Path.Combine(exportDirectory, "PointSources.csv"), copyNetwork, copy.SourceEmissionTypes, null);
                Importers.NetworkImporter.ImportEmissionsPointSources(Path.Combine(exportDirectory, "EmPointSources.csv"), copy, null);
                Importers.NetworkImporter.ImportEmissionsDiffuseSources(Path.Combine(exportDirectory, "EmDifSources.csv"), copy, null);
                Importers.NetworkImporter.ImportEcologicalVariables(Path.Combine(exportDirectory, "EcoVars.csv"), copyNetwork, copy.KnowledgeBaseModel, null);

                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
                // Nodes are compared in order, each as one string joining name, tag and
                // coordinate.
                Assert.Equal(network.WFDNodes.Select(n => n.Name + n.Tag + n.Geometry.Coordinate), copyNetwork.WFDNodes.Select(n => n.Name + n.Tag + n.Geometry.Coordinate));
                // Links are compared by source, target and flow value, and emissions by substance
                // and value, all in order, so the export must keep the original order.
                Assert.Equal(network.WFDLinks.SelectMany(l => l.Flows.Select(f => l.Source.Name + l.Target.Name + f.Value)),
                             copyNetwork.WFDLinks.SelectMany(l => l.Flows.Select(f => l.Source.Name + l.Target.Name + f.Value)));
                Assert.Equal(network.SourceNodes.SelectMany(n => n.Sources).SelectMany(s => s.Emissions).Select(e => e.Substance + e.Value),
                             copyNetwork.SourceNodes.SelectMany(n => n.Sources).SelectMany(s => s.Emissions).Select(e => e.Substance + e.Value));
                // The copy's last unit must keep its own Shore value of 1, not the first unit's 2,
                // which shows the values stayed with their units.
                Assert.Equal(1f, ((DecisionTreeData) copyNetwork.SurfaceWaterUnits.Last().EcologicalData).EcologicalFunction[2015, shore]);
            }
        }

        [Fact]
        public void ValidationOfTheNetworkFindsANodeWithoutVolume()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject();
                files.ImportInto(project);
                var network = project.WFDNetwork;
                var water = project.KnowledgeBaseModel.WaterSubstance;
                // The fully imported network passes all three checks for water.
                Assert.True(network.IsValid(true, true, true, water));

                network.SurfaceWaterUnits.First().Volume = 0;
                // With a zero volume the network fails even with the third check turned off, and
                // the single error names S1 in quotes.
                Assert.False(network.IsValid(true, true, false, water));
                Assert.Contains("'S1'", files.Errors.Single());
            }
        }
    }
}
