using System;
using System.Linq;
using ObraZo.Utils.NetCdf;
using ObraZo.Utils.Remoting;
using SharpMap.Api.GridGeom;

namespace SharpMap.Api
{
    /// <summary>
    /// Geometry of the grids in net files, computed by the grid geometry engine (in its own
    /// process, see <see cref="RemoteGridGeomApi"/>).
    /// </summary>
    public class RemoteGeometryApi : IDisposable
    {
        private IGridGeomApi gridGeomApi;

        public RemoteGeometryApi()
        {
            gridGeomApi = RemoteInstanceContainer.CreateInstance<IGridGeomApi, LocalGridGeomApi>();
        }

        /// <summary>
        /// Finds the cells of the grid of the net file (its nodes NetNode_x, NetNode_y and links
        /// NetLink): the corner numbers of each cell in a row of equal width (1-based, as the
        /// file numbers nodes; shorter cells padded with -999).
        /// </summary>
        public int[] FindCells(string netFilePath, out int numberOfCells)
        {
            var file = NetCdfFile.OpenExisting(netFilePath, false);
            DisposableMeshGeometry mesh;
            try
            {
                var links = file.Read(file.GetVariableByName("NetLink")).Cast<int>().ToArray();
                mesh = new DisposableMeshGeometry
                           {
                               xNodes = file.Read(file.GetVariableByName("NetNode_x")).Cast<double>().ToArray(),
                               yNodes = file.Read(file.GetVariableByName("NetNode_y")).Cast<double>().ToArray(),
                               edgeNodes = links.Select(n => n - 1).ToArray(),
                               numberOfEdges = links.Length / 2,
                               faceNodes = new int[0],
                               faceX = new double[0],
                               faceY = new double[0]
                           };
                mesh.zNodes = new double[mesh.xNodes.Length];
            }
            finally
            {
                file.Close();
            }

            using (mesh = gridGeomApi.CreateCells(mesh))
            {
                numberOfCells = mesh.numberOfFaces;
                return mesh.faceNodes;
            }
        }

        public void Dispose()
        {
            if (gridGeomApi != null)
            {
                RemoteInstanceContainer.RemoveInstance(gridGeomApi);
            }
            gridGeomApi = null;
        }
    }
}
