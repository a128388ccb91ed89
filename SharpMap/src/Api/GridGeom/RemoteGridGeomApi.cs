/*
 * Implements IGridGeomApi by forwarding CreateCells to an instance from RemoteInstanceContainer
 * backed by LocalGridGeomApi. Dispose removes that instance and clears the field, so later calls
 * have nothing to forward to.
 */
using System;
using ObraZo.Utils.Remoting;

namespace SharpMap.Api.GridGeom
{
    public class RemoteGridGeomApi: IGridGeomApi, IDisposable
    {
        private IGridGeomApi remoteApi;

        public RemoteGridGeomApi()
        {
            remoteApi = RemoteInstanceContainer.CreateInstance <IGridGeomApi, LocalGridGeomApi>();
        }

        public DisposableMeshGeometry CreateCells(DisposableMeshGeometry disposableMeshGeometry)
        {
            return remoteApi.CreateCells(disposableMeshGeometry);
        }

        public void Dispose()
        {
            if (remoteApi != null)
            {
                RemoteInstanceContainer.RemoveInstance(remoteApi);
            }
            remoteApi = null;
        }
    }
}
