using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Networks;
using ObraZo.Controls.Swf.Table;
using Xunit;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    public class CoverageTableViewTest
    {
        [Fact]
        public void NetworkCoverageValuesAreShownByBranchAndChainage()
        {
            var network = new NetTopologySuite.Extensions.Networks.Network();
            var from = new Node("a");
            var to = new Node("b");
            network.Nodes.Add(from);
            network.Nodes.Add(to);
            var branch = new Branch("river", from, to, 100);
            network.Branches.Add(branch);
            var coverage = new NetworkCoverage { Network = network };
            coverage[new NetworkLocation(branch, 20)] = 3.5;
            coverage[new NetworkLocation(branch, 60)] = 4.5;

            using (var view = new CoverageTableView { Data = coverage })
            using (var form = new Form())
            {
                // shown on a form, as in the coverage view of the gui
                form.Controls.Add(view);
                form.Show();
                var table = (TableView) view.TableView;
                Assert.Equal(new[] { "Branch", "Chainage", "value" }, table.Columns.Select(c => c.Caption));
                Assert.Equal(2, table.RowCount);
                Assert.Equal("river", table.GetCellText(1, 0));
                Assert.Equal(60.0, double.Parse(table.GetCellText(1, 1)));
                Assert.Equal(4.5, double.Parse(table.GetCellText(1, 2)));

                // a new chainage typed in the table moves the location on its branch
                table.SetCellText(0, 1, "30");
                Assert.Equal(new[] { 30.0, 60.0 }, coverage.Locations.Values.Select(l => l.Chainage));
            }
        }
    }
}
