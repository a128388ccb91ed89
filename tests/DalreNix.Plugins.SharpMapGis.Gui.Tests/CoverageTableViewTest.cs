/*
 * Shows coverages in the table view on a live form and checks what the table reads and writes
 * back. A network coverage must come out as branch, chainage and value columns, and an edited
 * chainage must move its location. A time-dependent regular grid must show only the values of the
 * selected time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Networks;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions.Filters;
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
            // Two locations sit on the 100 m branch at chainages 20 and 60, so the rows are
            // expected in chainage order: row 1 holds the location at 60, with value 4.5.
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
                // Row 0 had chainage 20 and now has 30, and the locations are expected in the
                // order 30 then 60.
                Assert.Equal(new[] { 30.0, 60.0 }, coverage.Locations.Values.Select(l => l.Chainage));
            }
        }

        [Fact]
        public void TableOfATimeDependentGridShowsTheValuesOfTheTimeSelected()
        {
            var grid = new RegularGridCoverage(2, 1, 10, 10) { IsTimeDependent = true };
            var times = new[] { new DateTime(2009, 1, 1), new DateTime(2009, 1, 1, 1, 0, 0) };
            foreach (var time in times)
            {
                grid.Time.Values.Add(time);
                // Each time step gets hour * 100 plus 1 and plus 2 for its two cells, filtered to
                // that time. The first step gets 1 and 2, the second 101 and 102.
                grid.SetValues(new[] { time.Hour * 100 + 1.0, time.Hour * 100 + 2.0 }, new VariableValueFilter<DateTime>(grid.Time, time));
            }

            using (var view = new CoverageTableView { Data = grid })
            using (var form = new Form())
            {
                form.Controls.Add(view);
                form.Show();
                var table = (TableView) view.TableView;
                // Column 3 is the one read for cell values. Before any time selection, row 0 shows
                // 1, the value of the first time step.
                Assert.Equal(1.0, double.Parse(table.GetCellText(0, 3)));

                // as the time navigator moves the view to the second time
                view.SetCurrentTimeSelection(times[1], null);
                Assert.Equal(new[] { 101.0, 102.0 }, new[] { 0, 1 }.Select(row => double.Parse(table.GetCellText(row, 3))));
            }
        }
    }
}
