/*
 * Saves a project holding a map, a river network, a coverage on that network, an unstructured grid
 * edited by spatial operations, a point cloud, a regular grid and a second map. It then reopens
 * the project and checks that every value, and every reference between the objects, comes back.
 * Items go into the root folder in a fixed order so the reopened values can be picked by index.
 * The second test checks that a sample file used by an import operation is copied into the
 * project's data directory when the project is saved under a new name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Plugins.SharpMapGis.SpatialOperations;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Extensions.Grids;
using NetTopologySuite.Extensions.Networks;
using NetTopologySuite.Geometries;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Collections.Generic;
using SharpMap;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.SpatialOperations;
using Xunit;

namespace DalreNix.Plugins.Data.NHibernate.Tests
{
    public class MapProjectFileTest : ApplicationTestBase
    {
        [Fact]
        public void MapWithLayersOfANetworkAndACoverageAGridEditedBySpatialOperationsAndAPointCloudAreOpenedUnchanged()
        {
            // One branch of length 100 runs from node a at (0, 0) to node b at (100, 0).
            var network = new Network { Name = "rivers" };
            var upstream = new Node("a") { Geometry = new Point(0, 0) };
            var downstream = new Node("b") { Geometry = new Point(100, 0) };
            network.Nodes.Add(upstream);
            network.Nodes.Add(downstream);
            network.Branches.Add(new Branch("river", upstream, downstream, 100) { Geometry = new LineString(new[] { new Coordinate(0, 0), new Coordinate(100, 0) }) });
            var depths = new NetworkCoverage("depths", false) { Network = network };
            // Values are set at chainages 10 and 60 on the branch; they are the component values
            // 1.5 and 2.5 checked after reopening.
            depths[new NetworkLocation(network.Branches[0], 10)] = 1.5;
            depths[new NetworkLocation(network.Branches[0], 60)] = 2.5;

            var grid = new UnstructuredGridCellCoverage(CreateRowOfThreeCells(), false) { Name = "bottom" };
            grid.Components[0].NoDataValue = -999.0;
            grid.SetValues(new[] { 1.0, 2.0, 3.0 });
            // The grid's data item gets a converter whose operation set writes into the grid.
            var gridItem = new DataItem(grid);
            var operations = SpatialOperationValueConverterFactory.GetOrCreateSpatialOperationValueConverter(gridItem);
            var setValue = new SetValueOperation { Name = "deepen", Value = 100, OperationType = PointwiseOperationType.Overwrite };
            // The mask box from (12, 2) to (18, 8) lies wholly inside the middle cell, which spans
            // x 10 to 20. Overwriting with 100 therefore turns the values 1, 2, 3 into 1, 100, 3.
            setValue.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(new[] { new Feature { Geometry = Box(12, 2, 18, 8) } }), typeof(Feature)));
            operations.SpatialOperationSet.AddOperation(setValue);
            operations.SpatialOperationSet.Execute();
            Assert.Equal(new[] { 1.0, 100.0, 3.0 }, grid.Components[0].Values.Cast<double>());

            var cloud = new PointCloud { Name = "soundings" };
            cloud.PointValues.Add(new PointValue { X = 1, Y = 2, Value = -3.5 });
            // The map and the regular grid get the same coordinate system, made from an EPSG code,
            // so both can be compared by WKT after reopening.
            var rijksdriehoek = Map.CoordinateSystemFactory.CreateFromEPSG(28992);
            var levels = new RegularGridCoverage(2, 2, 10, 10) { Name = "levels", CoordinateSystem = rijksdriehoek };
            var map = new Map { Name = "overview", CoordinateSystem = rijksdriehoek };
            // The vector layer draws the network's branches, and a factory builds the layer for
            // the network coverage.
            map.Layers.Add(new VectorLayer("rivers") { DataSource = new FeatureCollection((System.Collections.IList) network.Branches, typeof(Branch)) });
            map.Layers.Add(SharpMapLayerFactory.CreateMapLayerForCoverage(depths, map));

            var root = app.Project.RootFolder;
            root.Add(new DataItem(map));
            root.Add(new DataItem(network));
            root.Add(new DataItem(depths));
            root.Add(gridItem);
            root.Add(new DataItem(cloud));
            root.Add(new DataItem(levels));
            // The second registered data item type for maps creates another map, owned by the root
            // folder. Its layer names and visibility are compared after reopening.
            var worldMap = (Map) app.DataItemInfos.Where(i => i.ValueType == typeof(Map)).ElementAt(1).CreateData(root);
            root.Add(new DataItem(worldMap));
            var path = Path.Combine(directory, "map.dsproj");
            app.SaveProjectAs(path);
            // Opening the saved file replaces the project, so every value read afterwards comes
            // from the file.
            app.OpenProject(path);

            // Values come back in the order they were added: map, network, depths, grid, point
            // cloud, levels, second map.
            var values = app.Project.RootFolder.DataItems.Select(di => di.Value).ToList();
            var openedMap = (Map) values[0];
            var openedNetwork = (Network) values[1];
            var openedDepths = (NetworkCoverage) values[2];
            var openedGrid = (UnstructuredGridCellCoverage) values[3];
            Assert.NotSame(map, openedMap);
            Assert.Equal(new[] { "rivers", "depths" }, openedMap.Layers.Select(l => l.Name));
            // The reopened map is given a size and zoomed to its extents before Render is expected
            // to return an image.
            openedMap.Size = new System.Drawing.Size(100, 50);
            openedMap.ZoomToExtents();
            Assert.NotNull(openedMap.Render());
            // References between reopened objects point at the reopened instances. The rivers
            // layer's first feature is the network's first branch, and the coverage layer, the
            // coverage and its second location all lead back to that network.
            Assert.Same(openedNetwork.Branches[0], openedMap.Layers[0].DataSource.GetFeature(0));
            Assert.Same(openedDepths, ((ICoverageLayer) openedMap.Layers[1]).Coverage);
            Assert.Same(openedNetwork, openedDepths.Network);
            Assert.Same(openedNetwork.Branches[0], openedDepths.Locations.Values[1].Branch);
            Assert.Equal(new[] { 1.5, 2.5 }, openedDepths.Components[0].Values.Cast<double>());
            Assert.Equal(-3.5, ((PointCloud) values[4]).PointValues.Single().Value);
            Assert.Equal(rijksdriehoek.WKT, openedMap.CoordinateSystem.WKT);
            Assert.Equal(rijksdriehoek.WKT, ((RegularGridCoverage) values[5]).CoordinateSystem.WKT);
            Assert.Equal(worldMap.Layers.Select(l => l.Name + l.Visible), ((Map) values[6]).Layers.Select(l => l.Name + l.Visible));

            // the spatial operations go on writing into the grid
            var openedOperations = (SpatialOperationSetValueConverter) app.Project.RootFolder.DataItems.ElementAt(3).ValueConverter;
            // The reopened grid item again has the operations converter, which holds the reopened
            // grid and its stored result. Executing again with the value 50 writes 50 into the
            // middle cell.
            Assert.Same(openedGrid, openedOperations.ConvertedValue);
            Assert.Equal(new[] { 1.0, 100.0, 3.0 }, openedGrid.Components[0].Values.Cast<double>());
            var openedSetValue = (SetValueOperation) openedOperations.SpatialOperationSet.Operations.Single();
            openedSetValue.Value = 50;
            openedOperations.SpatialOperationSet.Execute();
            Assert.Equal(new[] { 1.0, 50.0, 3.0 }, openedGrid.Components[0].Values.Cast<double>());
        }

        [Fact]
        public void SampleFileOfAnImportSamplesOperationStaysWithTheProjectSavedAsAnotherFile()
        {
            var samples = Path.Combine(directory, "samples.xyz");
            // Two samples, each given as x, y and value, with values 1 and 2.
            File.WriteAllLines(samples, new[] { "0 0 1", "1 1 2" });
            var cloud = new PointCloud { Name = "soundings" };
            var cloudItem = new DataItem(cloud);
            var operations = SpatialOperationValueConverterFactory.GetOrCreateSpatialOperationValueConverter(cloudItem);
            operations.SpatialOperationSet.AddOperation(new ImportSamplesOperation(false) { Name = "import", FilePath = samples });
            app.Project.RootFolder.Add(cloudItem);

            var path = Path.Combine(directory, "samples.dsproj");
            // Deleting the original file after saving leaves only the copy saved with the project.
            app.SaveProjectAs(path);
            File.Delete(samples);
            app.OpenProject(path);

            var converter = (SpatialOperationSetValueConverter) app.Project.RootFolder.DataItems.Single().ValueConverter;
            var import = converter.SpatialOperationSet.GetOperationsRecursive().OfType<ImportSamplesOperation>().Single();
            // The file path now points into the project's data directory. The operation is marked
            // dirty before its points are read, and the points carry the values from the file.
            Assert.Equal(Path.Combine(app.ProjectDataDirectory, "samples.xyz"), import.FilePath);
            import.SetDirty();
            Assert.Equal(new[] { 1.0, 2.0 }, import.GetPoints().Select(p => p.Value));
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
            // Node numbers in links and cells count from 1. The links are the three bottom edges,
            // the three top edges and the four verticals. Each cell lists its corners
            // counterclockwise from its lower left, so cell 2 spans x 10 to 20.
            var links = new[,] { { 1, 2 }, { 2, 3 }, { 3, 4 }, { 5, 6 }, { 6, 7 }, { 7, 8 }, { 1, 5 }, { 2, 6 }, { 3, 7 }, { 4, 8 } };
            var cells = new[,] { { 1, 2, 6, 5 }, { 2, 3, 7, 6 }, { 3, 4, 8, 7 } };
            return UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices, links, cells);
        }

        private static IGeometry Box(double minX, double minY, double maxX, double maxY)
        {
            // The ring repeats its first coordinate at the end because a linear ring must be
            // closed.
            return new Polygon(new LinearRing(new[]
                {
                    new Coordinate(minX, minY), new Coordinate(maxX, minY), new Coordinate(maxX, maxY), new Coordinate(minX, maxY), new Coordinate(minX, minY)
                }));
        }
    }
}
