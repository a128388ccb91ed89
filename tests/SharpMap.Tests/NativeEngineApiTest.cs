using System.Linq;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api;
using SharpMap.Api.GridGeom;
using Xunit;

namespace SharpMap.Tests
{
    public class NativeEngineApiTest
    {
        [Fact]
        public void GridGeomFindsTheCellsOfAGridWithoutCells()
        {
            var grid = TestData.CreateUnstructuredGrid(false);

            DisposableMeshGeometry mesh;
            using (var api = new RemoteGridGeomApi())
            {
                mesh = api.CreateCells(new DisposableMeshGeometry(grid));
            }

            Assert.Equal(4, mesh.numberOfFaces);
            Assert.Equal(4, mesh.maxNumberOfFaceNodes);
            // 1-based vertex numbers, as the grid factory reads them from a net file
            var cellArray = new int[mesh.numberOfFaces, mesh.maxNumberOfFaceNodes];
            for (var i = 0; i < mesh.numberOfFaces; i++)
            {
                for (var j = 0; j < mesh.maxNumberOfFaceNodes; j++)
                {
                    cellArray[i, j] = mesh.faceNodes[i * mesh.maxNumberOfFaceNodes + j];
                }
            }
            var cells = UnstructuredGridFactory.ConstructCells(cellArray, grid);
            Assert.Equal(new[] { "15,15", "15,5", "5,15", "5,5" }, cells.Select(c => c.CenterX + "," + c.CenterY).OrderBy(s => s).ToArray());
        }
    }
}
