/*
 * Prepares sample points and a mesh for the native ec_module routines and returns one value per
 * requested mesh location. Both public methods follow the same path: split the samples into X, Y
 * and value arrays, build the native mesh structs from the DisposableMeshGeometry, and size a
 * result array from the location type. They then pin all four arrays, call ECModuleDll, and turn a
 * nonzero return code into an exception. The native code fills the result array in place through
 * its pinned pointer.
 */
using System;
using System.Collections.Generic;
using ObraZo.Utils.Interop;
using GeoAPI.Extensions.Coverages;
using SharpMap.SpatialOperations;

namespace SharpMap.Api.ECModule
{
    public class LocalECModuleApi : IECModuleApi
    {
        public double[] Triangulation(IList<IPointValue> samples, DisposableMeshGeometry mesh,
            MeshLocationType meshLocationType,ProjectionType projectionType = ProjectionType.Cartesian)
        {
            // An empty sample list gives zero-length arrays and a numberOfSamples of zero, and the
            // native call is still made.
            var numberOfSamples = samples.Count;
            var sampleX = new double[numberOfSamples];
            var sampleY = new double[numberOfSamples];
            var sampleValue = new double[numberOfSamples];

            for (var i = 0; i < samples.Count; i++)
            {
                var sample = samples[i];
                sampleX[i] = sample.X;
                sampleY[i] = sample.Y;
                sampleValue[i] = sample.Value;
            }

            // The mesh structs are built fresh on each call, and their dimensions also decide how
            // many results are expected.
            var meshGeometryDimensions = mesh.CreateMeshDimensions();
            var meshGeometry = mesh.CreateMeshGeometry();
            var startIndex = 0;
            // For example, a mesh with 10 faces and CellCentres gives a result array of 10 values.
            var numberOfResults = GetNumberOfResults(meshGeometryDimensions, meshLocationType);
            // Enum values are passed as their integer codes, so their numbering must match what
            // the native library expects.
            var handlingType = (int)meshLocationType;
            var is3D = (int)projectionType;
            // Passed as the final spherical flag and kept at zero.
            var spherTriFlag = 0;

            var resultValues = new double[numberOfResults];

            // Pinning stops the garbage collector from moving the arrays while native code reads
            // the samples and writes results through raw addresses. The pointers are only valid
            // inside these using blocks.
            using (var pinnedSamplesX = new Pinned(sampleX))
            {
                using (var pinnedSamplesY = new Pinned(sampleY))
                {
                    using (var pinnedSamplesValue = new Pinned(sampleValue))
                    {
                        using (var pinnedResults = new Pinned(resultValues))
                        {
                            // Copied into locals because the extern signature takes each IntPtr by
                            // ref.
                            var sampleXPointer = pinnedSamplesX.IntPtr;
                            var sampleYPointer = pinnedSamplesY.IntPtr;
                            var sampleValuesPointer = pinnedSamplesValue.IntPtr;
                            var resultValuesPointer = pinnedResults.IntPtr;
                            var ierr = ECModuleDll.triangulation(
                                ref meshGeometryDimensions,
                                ref meshGeometry,
                                ref startIndex,
                                ref sampleXPointer,
                                ref sampleYPointer,
                                ref sampleValuesPointer,
                                ref numberOfSamples,
                                ref resultValuesPointer,
                                ref handlingType,
                                ref is3D,
                                ref spherTriFlag);
                            // On failure the partly written resultValues is discarded, and the
                            // error code is reported in the message.
                            if (ierr != 0)
                            {
                                throw new InvalidOperationException(
                                    string.Format("Native triangulation returned error code {0}.", ierr));
                            }
                        }
                    }
                }
            }
            // Returned only after all pins are released; the array stays ordinary managed memory
            // holding the native results.
            return resultValues;
        }

        public double[] Averaging(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType, GridCellAveragingMethod gridCellAveragingMethod, int minimumNumberOfSamples, double relativeSearchSize, ProjectionType projectionType = ProjectionType.Cartesian)
        {
            var numberOfSamples = samples.Count;
            var sampleX = new double[numberOfSamples];
            var sampleY = new double[numberOfSamples];
            var sampleValue = new double[numberOfSamples];

            for (var i = 0; i < samples.Count; i++)
            {
                var sample = samples[i];
                sampleX[i] = sample.X;
                sampleY[i] = sample.Y;
                sampleValue[i] = sample.Value;
            }

            var meshGeometryDimensions = mesh.CreateMeshDimensions();
            var meshGeometry = mesh.CreateMeshGeometry();
            var startIndex = 0;
            var numberOfResults = GetNumberOfResults(meshGeometryDimensions,meshLocationType);
            var handlingType = (int) meshLocationType;
            // A fixed weight passed as the Wu1Duni argument; callers cannot change it.
            double weightParameterOf1D = 2;
            // Cast the same way as the location type, so the method's integer code selects the
            // native averaging method.
            var averagingMethod = (int) gridCellAveragingMethod;
            var is3D = (int) projectionType;
            var spherTriFlag = 0;

            var resultValues = new double[numberOfResults];
            using (var pinnedSamplesX = new Pinned(sampleX))
            {
                using (var pinnedSamplesY = new Pinned(sampleY))
                {
                    using (var pinnedSamplesValue = new Pinned(sampleValue))
                    {
                        using (var pinnedResults = new Pinned(resultValues))
                        {
                            var sampleXPointer = pinnedSamplesX.IntPtr;
                            var sampleYPointer = pinnedSamplesY.IntPtr;
                            var sampleValuesPointer = pinnedSamplesValue.IntPtr;
                            var resultValuesPointer = pinnedResults.IntPtr;
                            // Same call sequence as triangulation, with the averaging method,
                            // minimum sample count and relative search size added between the
                            // location type and the projection flags.
                            var ierr = ECModuleDll.averaging(
                                ref meshGeometryDimensions,
                                ref meshGeometry,
                                ref startIndex,
                                ref sampleXPointer,
                                ref sampleYPointer,
                                ref sampleValuesPointer,
                                ref numberOfSamples,
                                ref resultValuesPointer,
                                ref handlingType,
                                ref weightParameterOf1D,
                                ref averagingMethod,
                                ref minimumNumberOfSamples,
                                ref relativeSearchSize,
                                ref is3D,
                                ref spherTriFlag);
                            if (ierr != 0)
                            {
                                throw new InvalidOperationException(
                                    string.Format("Native averaging returned error code {0}.", ierr));
                            }
                        }
                    }
                }
            }

            return resultValues;
        }

        /// <summary>
        /// Maps the location type to the matching count in the native dimensions: CellCentres to
        /// faces, Vertices to nodes and Edges to edges. Any other value throws
        /// ArgumentOutOfRangeException before anything is pinned or called.
        /// </summary>
        private static int GetNumberOfResults(MeshGeometryDimensions meshGeometryDimensions,
            MeshLocationType meshLocationType)
        {
            switch (meshLocationType)
            {
                case MeshLocationType.CellCentres:
                    return meshGeometryDimensions.numface;
                case MeshLocationType.Vertices:
                    return meshGeometryDimensions.numnode;
                case MeshLocationType.Edges:
                    return meshGeometryDimensions.numedge;
                default:
                    throw new ArgumentOutOfRangeException("meshLocationType", meshLocationType, null);
            }
        }
    }
}
