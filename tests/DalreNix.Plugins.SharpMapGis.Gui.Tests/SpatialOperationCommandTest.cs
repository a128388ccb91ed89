/*
 * Runs the whole application with its gui and checks that spatial operations picked from the map's
 * context menu change coverage values. A polygon is drawn with the polygon tool and an operation
 * is chosen for it. The operation's input dialog is shown modally, so it is answered from an idle
 * handler. The operations collect in one spatial operation set layer, and each test reads the
 * values written back into the coverage. Parallel test runs are switched off for the assembly
 * because the tests share process-wide state such as Application.Idle and the list of open forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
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
                // The erase is expected to write this no-data value into the erased cell.
                coverage.Components[0].NoDataValue = -999.0;
                coverage.SetValues(new[] { 1.0, 2.0, 3.0 });
                var dataItem = new DataItem(coverage);
                application.Project.RootFolder.Add(dataItem);

                gui.CommandHandler.OpenView(dataItem);
                var mapView = gui.GetFocusedMapView();
                gui.Selection = mapView.Map.Layers.OfType<ICoverageLayer>().Single();

                // the map's context menu starts drawing a polygon, drawn around the middle cell
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(0, 0)), "Draw polygon");
                // Single with IsActive picks the one tool that the menu item activated. It throws
                // if no tool, or more than one, is active.
                var polygonTool = mapView.MapControl.Tools.OfType<StatefulNewLineTool>().Single(t => t.IsActive);
                foreach (var corner in new[] { new Coordinate(12, 2), new Coordinate(18, 2), new Coordinate(18, 8), new Coordinate(12, 8) })
                {
                    polygonTool.OnMouseDown(corner, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                }
                // The four corners, at x 12 to 18 and y 2 to 8, lie inside the middle cell, which
                // spans x 10 to 20. EndLine finishes the drawing.
                polygonTool.EndLine();

                // erase ("Delete") is offered for the drawn polygon
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(15, 5)), "Delete");

                var setLayer = mapView.Map.Layers.OfType<SpatialOperationSetLayer>().Single();
                Assert.IsType<EraseOperation>(setLayer.SpatialOperationSet.Operations.Single());
                Assert.Same(setLayer, gui.Plugins.OfType<SharpMapGisGuiPlugin>().Single().SpatialOperationSetLayerTreeView.Data);
                // Only the middle cell's value is replaced by the no-data value; the outer cells
                // keep 1 and 3. The coverage view stays the active document.
                Assert.Equal(new[] { 1.0, -999.0, 3.0 }, coverage.Components[0].Values.Cast<double>());
                Assert.Same(coverage, ((CoverageView) gui.DocumentViews.ActiveView).Coverage);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void AGradientAndASetValueInPolygonsDrawnOnARegularGridAreWrittenIntoTheGrid()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var grid = new RegularGridCoverage(3, 1, 10, 10) { Name = "bed level" };
                grid.Resize(3, 1, 10, 10, new NetTopologySuite.Geometries.Point(5, 5));
                grid.SetValues(new[] { 1.0, 2.0, 3.0 });
                var dataItem = new DataItem(grid);
                application.Project.RootFolder.Add(dataItem);
                gui.CommandHandler.OpenView(dataItem);
                var mapView = gui.GetFocusedMapView();
                gui.Selection = mapView.Map.Layers.OfType<ICoverageLayer>().Single();

                // a gradient from 0 to 30 over the whole grid, then 7 set in the middle cell
                DrawPolygon(mapView, new Coordinate(0, 0), new Coordinate(30, 0), new Coordinate(30, 10), new Coordinate(0, 10));
                // The answer is registered before the click because the dialog opens modally and
                // blocks the click until it closes.
                AnswerDialog(form => SetText(form, "0", "0", "30"));
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(15, 5)), "Gradient");
                Assert.Equal(new[] { 5.0, 15.0, 25.0 }, grid.Components[0].Values.Cast<double>());

                DrawPolygon(mapView, new Coordinate(12, 2), new Coordinate(18, 2), new Coordinate(18, 8), new Coordinate(12, 8));
                AnswerDialog(form => SetText(form, "7"));
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(15, 5)), "Set value");

                var setLayer = mapView.Map.Layers.OfType<SpatialOperationSetLayer>().Single();
                Assert.Equal(2, setLayer.SpatialOperationSet.Operations.Count);
                // The set-value in the middle cell overwrites the gradient's 15 with 7, and both
                // operations remain in the one set.
                Assert.Equal(new[] { 5.0, 7.0, 25.0 }, grid.Components[0].Values.Cast<double>());
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void InterpolatingTwoSamplesInACellTakesTheChosenCellAveragingMethod()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var coverage = new UnstructuredGridCellCoverage(CreateRowOfThreeCells(), false) { Name = "depth" };
                coverage.SetValues(new[] { 0.0, 0.0, 0.0 });
                var dataItem = new DataItem(coverage);
                application.Project.RootFolder.Add(dataItem);
                gui.CommandHandler.OpenView(dataItem);
                var mapView = gui.GetFocusedMapView();
                gui.Selection = mapView.Map.Layers.OfType<ICoverageLayer>().Single();

                // samples 1 and 3 in the middle cell: the second added to the first, selected in
                // the operations window, and selected there itself once added
                AddSample(mapView, new Coordinate(14, 5), "1");
                // The first tree control in the plugin's operations window is taken as its tree.
                var operationsTree = Controls.Find<ObraZo.Controls.Swf.TreeViewControls.TreeView>(gui.Plugins.OfType<SharpMapGisGuiPlugin>().Single().SpatialOperationSetLayerTreeView, t => true);
                var samplesLayer = mapView.Map.GetAllLayers(true).OfType<SpatialOperationLayer>().Single();
                operationsTree.SelectedNode = operationsTree.GetNodeByTag(samplesLayer, false);
                AddSample(mapView, new Coordinate(16, 5), "3");

                DrawPolygon(mapView, new Coordinate(0, 0), new Coordinate(30, 0), new Coordinate(30, 10), new Coordinate(0, 10));
                AnswerDialog(form =>
                    {
                        var comboBoxes = Controls.FindAll<SpatialOperationPropertyCombobox>(form).ToList();
                        comboBoxes[1].SelectedItem = SpatialInterpolationMethod.Averaging;
                        // The combo boxes are picked by their order in the form: the second one
                        // sets the interpolation method and the third the cell averaging.
                        comboBoxes[2].SelectedItem = GridCellAveragingMethod.MaximumValue;
                    });
                Click(mapView.MapControl.GetContextMenuItems(new Coordinate(15, 5)), "Interpolate");

                // Both samples fall in the middle cell, so maximum-value averaging of 1 and 3
                // gives 3 there. The other cells get no sample and keep 0.
                Assert.Equal(new[] { 0.0, 3.0, 0.0 }, coverage.Components[0].Values.Cast<double>());
                gui.MainWindow.Close();
            }
        }

        /// <summary>
        /// Adds one sample point. The menu item starts the sample point tool, and a left mouse down
        /// at the point opens the value dialog, which is answered with value. The select tool is
        /// then activated again so the map leaves sampling mode.
        /// </summary>
        private static void AddSample(MapView mapView, Coordinate point, string value)
        {
            Click(mapView.MapControl.GetContextMenuItems(new Coordinate(0, 0)), "Add sample points");
            mapView.MapControl.GetToolByType<SamplePointTool>().OnMouseDown(point, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            AnswerDialog(form => SetText(form, value));
            mapView.MapControl.ActivateTool(mapView.MapControl.SelectTool);
        }

        private static void DrawPolygon(MapView mapView, params Coordinate[] corners)
        {
            // Every polygon starts from the menu item at the origin. Each corner is a left click
            // in world coordinates, and EndLine finishes the drawing.
            Click(mapView.MapControl.GetContextMenuItems(new Coordinate(0, 0)), "Draw polygon");
            var polygonTool = mapView.MapControl.Tools.OfType<StatefulNewLineTool>().Single(t => t.IsActive);
            foreach (var corner in corners)
            {
                polygonTool.OnMouseDown(corner, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }
            polygonTool.EndLine();
        }

        /// <summary>
        /// Answers the next operation dialog: fills it and presses OK.
        /// </summary>
        private static void AnswerDialog(Action<SpatialOperationInputForm> fill)
        {
            // Declared before it is assigned so that the lambda can remove itself from
            // Application.Idle.
            EventHandler answer = null;
            answer = (s, e) =>
            {
                // Idle also fires before the dialog is up. While no visible input form exists, the
                // handler returns and stays subscribed.
                var form = Application.OpenForms.OfType<SpatialOperationInputForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Unsubscribed before filling and clicking, so the handler answers one dialog only
                // and does not run again on idle events raised while it works.
                Application.Idle -= answer;
                fill(form);
                Controls.Click(form, "OK");
            };
            // The modal dialog's message loop raises Idle too, which is how the answer runs while
            // the dialog blocks the caller.
            Application.Idle += answer;
        }

        /// <summary>
        /// Fills the text boxes of the dialog with the values and takes Overwrite where no
        /// operation is chosen.
        /// </summary>
        private static void SetText(SpatialOperationInputForm form, params string[] values)
        {
            // Values go to the text boxes in form order. Passing more values than there are boxes
            // throws an index error.
            var textBoxes = Controls.FindAll<SpatialOperationPropertyTextBox>(form).ToList();
            for (var i = 0; i < values.Length; i++)
            {
                textBoxes[i].Value = values[i];
            }
            foreach (var comboBox in Controls.FindAll<SpatialOperationPropertyCombobox>(form).Where(c => c.SelectedItem == null))
            {
                comboBox.SelectedItem = PointwiseOperationType.Overwrite;
            }
        }

        /// <summary>
        /// Three square cells of 10 m in a row (nodes numbered row by row from the lower left).
        /// </summary>
        private static UnstructuredGrid CreateRowOfThreeCells()
        {
            // Vertices are added row by row: numbers 1 to 4 along y 0 at x 0, 10, 20 and 30, then
            // 5 to 8 along y 10.
            var vertices = new List<Coordinate>();
            for (var j = 0; j < 2; j++)
            {
                for (var i = 0; i < 4; i++)
                {
                    vertices.Add(new Coordinate(i * 10, j * 10));
                }
            }
            // Links and cells use 1-based vertex numbers. Cell 2 is vertices 2, 3, 7, 6, the
            // square from x 10 to 20 that the middle-cell polygons fall in.
            var links = new[,] { { 1, 2 }, { 2, 3 }, { 3, 4 }, { 5, 6 }, { 6, 7 }, { 7, 8 }, { 1, 5 }, { 2, 6 }, { 3, 7 }, { 4, 8 } };
            var cells = new[,] { { 1, 2, 6, 5 }, { 2, 3, 7, 6 }, { 3, 4, 8, 7 } };
            return UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices, links, cells);
        }

        private static void Click(IEnumerable<ToolStripItem> items, string text)
        {
            // Single throws when no menu item, or more than one, carries the text, so a missing or
            // duplicated command fails the test at once.
            items.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
        }
    }
}
