/*
 * Writes a small network to a temporary NetCDF file: node coordinates go in NetNode_x and
 * NetNode_y, and each link is stored as a pair of 1-based node numbers in NetLink.
 * RemoteGeometryApi.FindCells then finds the cells of that network. Its flat result is reshaped
 * into one row per cell and, together with the vertices and links, builds an unstructured grid
 * whose four cell centres are checked.
 */
using System.IO;
using System.Linq;
using NetTopologySuite.Extensions.Grids;
using ObraZo.Utils.NetCdf;
using SharpMap.Api;
using Xunit;

namespace SharpMap.Tests
{
    public class NativeEngineApiTest
    {
        [Fact]
        public void CellsOfANetFileAreFoundAndBuildTheGrid()
        {
            var grid = TestData.CreateUnstructuredGrid(false);
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + "_net.nc");
            var file = NetCdfFile.CreateNew(path);
            var nodes = file.AddDimension("nNetNode", grid.Vertices.Count);
            var links = file.AddDimension("nNetLink", grid.Edges.Count);
            var linkPoints = file.AddDimension("nNetLinkPts", 2);
            var x = file.AddVariable("NetNode_x", typeof(double), new[] { nodes });
            var y = file.AddVariable("NetNode_y", typeof(double), new[] { nodes });
            var netLink = file.AddVariable("NetLink", typeof(int), new[] { links, linkPoints });
            // Dimensions and variables are declared before Create; data is written only after it.
            file.Create();
            file.Write(x, grid.Vertices.Select(v => v.X).ToArray());
            file.Write(y, grid.Vertices.Select(v => v.Y).ToArray());
            var linkArray = new int[grid.Edges.Count, 2];
            for (var i = 0; i < grid.Edges.Count; i++)
            {
                // The file holds 1-based node numbers, while the grid's edges use 0-based vertex
                // indices.
                linkArray[i, 0] = grid.Edges[i].VertexFromIndex + 1;
                linkArray[i, 1] = grid.Edges[i].VertexToIndex + 1;
            }
            file.Write(netLink, linkArray);
            file.Close();

            int[] cellData;
            int numberOfCells;
            try
            {
                using (var api = new RemoteGeometryApi())
                {
                    cellData = api.FindCells(path, out numberOfCells);
                }
            }
            finally
            {
                // Deleted in finally so that a failing call still removes the temporary file.
                File.Delete(path);
            }

            // the rows are read as the net file importer does: 1-based corner numbers
            Assert.Equal(4, numberOfCells);
            // cellData holds numberOfCells rows of equal length, one after another. BlockCopy
            // counts bytes, hence Length * sizeof(int), and fills the array row by row. For
            // example, 4 cells with 4 entries each are 16 ints, or 64 bytes.
            var cells = new int[numberOfCells, cellData.Length / numberOfCells];
            System.Buffer.BlockCopy(cellData, 0, cells, 0, cellData.Length * sizeof(int));
            var built = UnstructuredGridFactory.CreateFromVertexAndEdgeList(grid.Vertices, linkArray, cells);
            // Sorting the centre strings keeps the check independent of the order in which the
            // cells were found.
            Assert.Equal(new[] { "15,15", "15,5", "5,15", "5,5" }, built.Cells.Select(c => c.CenterX + "," + c.CenterY).OrderBy(s => s).ToArray());
        }
    }
}
