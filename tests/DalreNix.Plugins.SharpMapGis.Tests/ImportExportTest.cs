/*
 * Checks the GIS import and export routines. An XYZ point file is read into a new point cloud or
 * into an existing list of points, and a net file into an unstructured grid of vertices, edges and
 * cells, which is then written back with the kind of each link. Coverage values are exported to an
 * XYZ file, and a coverage built as time dependent must be refused. A temporary directory per test
 * instance holds the files and is deleted with them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Extensions.Grids;
using ObraZo.Shell.Core;
using ObraZo.Utils.NetCdf;
using SharpMap;
using Xunit;

namespace DalreNix.Plugins.SharpMapGis.Tests
{
    public class ImportExportTest : IDisposable
    {
        /// <summary>
        /// GetRandomFileName only gives a fresh name; the constructor creates the directory.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ImportExportTest()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void PointCloudImportedFromXyzIntoAFolderOrIntoAListOfPoints()
        {
            var path = Path.Combine(directory, "bottom.xyz");
            // Each line holds x, y and value separated by spaces, giving three points.
            File.WriteAllLines(path, new[] { "0 0 -1.5", "10 0 -2", "10 10 -2.5" });
            var importer = new PointCloudImporter();

            // Imported into a folder, the result is a new point cloud named after the file.
            var pointCloud = (PointCloud) importer.ImportItem(path, new Folder());
            Assert.Equal("bottom.xyz", pointCloud.Name);
            Assert.Equal(new[] { -1.5, -2, -2.5 }, pointCloud.PointValues.Select(p => p.Value));
            Assert.Equal(10, pointCloud.PointValues[2].Y);

            // into an existing list of points its points are replaced by those of the file
            var points = new List<PointFeature> { new PointFeature() };
            Assert.True(importer.CanImportOn(points));
            // Imported into a list, the importer returns null and fills the list instead. The one
            // placeholder point is gone, leaving the file's three points.
            Assert.Null(importer.ImportItem(path, points));
            Assert.Equal(3, points.Count);
            Assert.Equal(10, points[1].Geometry.Coordinate.X);
        }

        [Fact]
        public void NetFileImportedAsUnstructuredGridWithItsCells()
        {
            var path = Path.Combine(directory, "square_net.nc");
            // The two-cell grid is written first, so the import reads a net file of known content.
            NetFile.Write(path, TwoCellGrid());

            var grid = NetFileImporter.ImportGrid(path);

            Assert.Equal(6, grid.Vertices.Count);
            Assert.Equal(7, grid.Edges.Count);
            Assert.Equal(2, grid.Cells.Count);
            // The cell centres lie at x 5 and 15, the midpoints of the two squares; sorting makes
            // the check independent of cell order.
            Assert.Equal(new[] { 5.0, 15.0 }, grid.Cells.Select(c => c.CenterX).OrderBy(x => x));

            // an empty net file gives an empty grid, a missing one none
            var empty = Path.Combine(directory, "empty_net.nc");
            File.WriteAllBytes(empty, new byte[0]);
            Assert.True(NetFileImporter.ImportGrid(empty).IsEmpty);
            Assert.Null(NetFileImporter.ImportGrid(Path.Combine(directory, "missing_net.nc")));

            // a grid written again into its file keeps the kind of each link
            var moved = TwoCellGrid();
            // Only the first edge's kind becomes 1 and the others are expected to read back as 2,
            // so the array shows that WriteToExisting wrote each link's kind.
            moved.Edges[0].NetLinkType = 1;
            NetFile.WriteToExisting(path, moved);
            var file = NetCdfFile.OpenExisting(path, false);
            Assert.Equal(new[] { 1, 2, 2, 2, 2, 2, 2 }, file.Read(file.GetVariableByName("NetLinkType")).Cast<int>());
            file.Close();
        }

        [Fact]
        public void CoveragePointsExportedToXyzButNotOfATimeDependentCoverage()
        {
            var grid = TwoCellGrid();
            var coverage = new UnstructuredGridVertexCoverage(grid, false);
            // One value per vertex, six in all, in vertex order.
            coverage.SetValues(new[] { 1.0, 2, 3, 4, 5, 6 });
            var exporter = new CoveragePointsExporter();
            var path = Path.Combine(directory, "vertices.xyz");

            Assert.True(exporter.CanExportFor(coverage));
            Assert.True(exporter.Export(coverage, path));

            var points = new XyzFile().Read(path);
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, points.Select(p => p.Value));
            // The x of each point follows the grid's vertices in order, so each value must be
            // written at its own vertex.
            Assert.Equal(grid.Vertices.Select(v => v.X), points.Select(p => p.X));

            // With true as the second argument the coverage must be refused by both CanExportFor
            // and Export.
            var timeDependent = new UnstructuredGridVertexCoverage(grid, true);
            Assert.False(exporter.CanExportFor(timeDependent));
            Assert.False(exporter.Export(timeDependent, path));
        }

        /// <summary>
        /// Two square cells of 10 by 10 side by side: six vertices, seven edges.
        /// </summary>
        private static UnstructuredGrid TwoCellGrid()
        {
            var vertices = new List<Coordinate>
                {
                    new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(20, 0),
                    new Coordinate(0, 10), new Coordinate(10, 10), new Coordinate(20, 10)
                };
            // Edges pair vertex numbers counted from 1: the first four pairs are horizontal, the
            // last three vertical.
            var edges = new[,] { { 1, 2 }, { 2, 3 }, { 4, 5 }, { 5, 6 }, { 1, 4 }, { 2, 5 }, { 3, 6 } };
            return UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices, edges, null, new UnstructuredGrid());
        }
    }
}
