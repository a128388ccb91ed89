/*
 * Implements IECModuleApi by forwarding every call to an instance created through
 * RemoteInstanceContainer, with LocalECModuleApi as the implementation. Each RemoteECModuleApi
 * owns one such instance from construction until Dispose removes it from the container.
 */
using System;
using System.Collections.Generic;
using ObraZo.Utils.Remoting;
using GeoAPI.Extensions.Coverages;
using ProtoBufRemote;
using SharpMap.SpatialOperations;

namespace SharpMap.Api.ECModule
{
    public class RemoteECModuleApi : IECModuleApi, IDisposable
    {
        /// <summary>
        /// Registration happens once for the type, before any instance exists. This lets sample
        /// lists be converted to double arrays for the remoted calls.
        /// </summary>
        static RemoteECModuleApi()
        {
            RemotingTypeConverters.RegisterTypeConverter(new PointValueListConverter());
        }

        private IECModuleApi remoteApi;

        public RemoteECModuleApi()
        {
            remoteApi = RemoteInstanceContainer.CreateInstance<IECModuleApi,LocalECModuleApi>();
        }

        public double[] Triangulation(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType, ProjectionType projectionType = ProjectionType.Cartesian)
        {
            return remoteApi.Triangulation(samples,mesh, meshLocationType, projectionType);
        }

        public double[] Averaging(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType, GridCellAveragingMethod gridCellAveragingMethod, int minimumNumberOfSamples, double relativeSearchSize, ProjectionType projectionType = ProjectionType.Cartesian)
        {
            return remoteApi.Averaging(samples,mesh,meshLocationType, gridCellAveragingMethod, minimumNumberOfSamples, relativeSearchSize, projectionType);
        }

        /// <summary>
        /// A second call finds remoteApi null and skips the removal. Methods called after disposal
        /// have no instance to forward to.
        /// </summary>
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
