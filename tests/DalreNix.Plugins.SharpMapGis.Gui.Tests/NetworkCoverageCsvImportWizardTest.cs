/*
 * Runs the CSV import wizard for a network coverage and then imports with the importer that the
 * wizard configured. The first run uses branch and chainage columns, the second uses X and Y
 * points snapped onto the branch. Both runs must give locations on a single straight 100 m branch
 * along the x axis, with the values in file order.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Networks;
using NetTopologySuite.Geometries;
using Xunit;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    public class NetworkCoverageCsvImportWizardTest
    {
        [Fact]
        public void WizardSetsUpTheImporterForBranchAndChainageOrForSnappedCoordinates()
        {
            var coverage = new NetworkCoverage { Network = CreateNetworkOfOneBranch() };

            Import(coverage, "Branch,Chainage,Value\nriver,25,1.5\nriver,75,2.5\n", false);
            Assert.Equal(new[] { 25.0, 75.0 }, coverage.Locations.Values.Select(l => l.Chainage));
            Assert.Equal(new[] { 1.5, 2.5 }, coverage.Components[0].Values.Cast<double>());

            // points 3 m beside the river, within the snapping tolerance of 10
            coverage.Clear();
            Import(coverage, "X,Y,Value\n40,3,7\n90,-3,8\n", true);
            // The points project onto the branch at x 40 and x 90. These are their chainages
            // because the branch starts at the origin.
            Assert.Equal(new[] { 40.0, 90.0 }, coverage.Locations.Values.Select(l => l.Chainage));
            Assert.Equal(new[] { 7.0, 8.0 }, coverage.Components[0].Values.Cast<double>());
        }

        private static void Import(NetworkCoverage coverage, string csv, bool xyCoordinates)
        {
            // A uniquely named temporary file, deleted in finally even when an assertion in the
            // wizard fails.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllText(path, csv);
            try
            {
                var importer = new NetworkCoverageCsvFileImporter();
                using (var wizard = new NetworkCoverageCsvImportWizardDialog { Data = importer, FilePath = path })
                {
                    wizard.Show();
                    // Three Next presses reach the last page, where the coordinate mode is chosen
                    // before Finish.
                    Controls.Click(wizard, "Next >");
                    Controls.Click(wizard, "Next >");
                    Controls.Click(wizard, "Next >");
                    if (xyCoordinates)
                    {
                        Controls.Find<RadioButton>(wizard, r => r.Name == "rbSelectXYCoordinates").Checked = true;
                    }
                    Controls.Click(wizard, "Finish");
                    Assert.Equal(DialogResult.OK, wizard.DialogResult);
                }
                // The wizard only configures the importer. The import into the given coverage
                // happens here, after the dialog is disposed.
                importer.ImportItem(null, coverage);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static NetTopologySuite.Extensions.Networks.Network CreateNetworkOfOneBranch()
        {
            var network = new NetTopologySuite.Extensions.Networks.Network();
            var from = new Node("from");
            var to = new Node("to");
            network.Nodes.Add(from);
            network.Nodes.Add(to);
            // The geometry is needed to snap X and Y points, and its length matches the branch
            // length of 100.
            network.Branches.Add(new Branch("river", from, to, 100) { Geometry = new LineString(new[] { new Coordinate(0, 0), new Coordinate(100, 0) }) });
            return network;
        }
    }
}
