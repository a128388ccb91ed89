using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Gui;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;
using ObraZo.Shell.Core.Workflow.DataItems;
using SharpMap.Layers;
using SharpMap.SpatialOperations;
using SharpMap.UI.Tools.SpatialOperations;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    public class SpatialOperationCommandTest
    {
        [Fact]
        public void ErasingInAPolygonDrawnInTheMapAddsTheOperationToTheSetOfTheCoverageAndWritesItsResult()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var coverage = new UnstructuredGridCellCoverage(CreateRowOfThreeCells(), false) { Name = "depth" };
                coverage.Components[0].NoDataValue = -999.0;
                coverage.SetValues(new[] { 1.0, 2.0, 3.0 });
                var dataItem = new DataItem(coverage);
                application.Project.RootFolder.Add(dataItem);

                gui.CommandHandler.OpenView(dataItem);
                var mapView = gui.GetFocusedMapView();
                gui.Selection = mapView.Map.Layers.OfType<ICoverageLayer>().Single();

                // the map's context menu starts drawing a polygon, drawn around the middle cell
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(0, 0)), "Draw polygon");
                var polygonTool = mapView.MapControl.Tools.OfType<StatefulNewLineTool>().Single(t => t.IsActive);
                foreach (var corner in new[] { new Coordinate(12, 2), new Coordinate(18, 2), new Coordinate(18, 8), new Coordinate(12, 8) })
                {
                    polygonTool.OnMouseDown(corner, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                }
                polygonTool.EndLine();

                // erase ("Delete") is offered for the drawn polygon
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(15, 5)), "Delete");

                var setLayer = mapView.Map.Layers.OfType<SpatialOperationSetLayer>().Single();
                Assert.IsType<EraseOperation>(setLayer.SpatialOperationSet.Operations.Single());
                Assert.Same(setLayer, gui.Plugins.OfType<SharpMapGisGuiPlugin>().Single().SpatialOperationSetLayerTreeView.Data);
                Assert.Equal(new[] { 1.0, -999.0, 3.0 }, coverage.Components[0].Values.Cast<double>());
                Assert.Same(coverage, ((CoverageView) gui.DocumentViews.ActiveView).Coverage);
                gui.MainWindow.Close();
            }
        }

        /// <summary>
        /// Three square cells of 10 m in a row (nodes numbered row by row from the lower left).
        /// </summary>
        private static UnstructuredGrid CreateRowOfThreeCells()
        {
            var vertices = new List<Coordinate>();
            for (var j = 0; j < 2; j++)
            {
                for (var i = 0; i < 4; i++)
                {
                    vertices.Add(new Coordinate(i * 10, j * 10));
                }
            }
            var links = new[,] { { 1, 2 }, { 2, 3 }, { 3, 4 }, { 5, 6 }, { 6, 7 }, { 7, 8 }, { 1, 5 }, { 2, 6 }, { 3, 7 }, { 4, 8 } };
            var cells = new[,] { { 1, 2, 6, 5 }, { 2, 3, 7, 6 }, { 3, 4, 8, 7 } };
            return UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices, links, cells);
        }

        private static void Click(IEnumerable<ToolStripItem> items, string text)
        {
            items.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
        }
    }
}
