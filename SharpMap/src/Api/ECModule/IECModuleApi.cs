using System.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using SharpMap.SpatialOperations;

namespace SharpMap.Api.ECModule
{
    /// <summary>
    /// Interpolation of samples onto the locations of a mesh (the interpolation module).
    /// </summary>
    public interface IECModuleApi
    {
        /// <summary>
        /// Linear interpolation in the triangles between the samples: one value per location of the
        /// type; locations outside the triangles get -999.
        /// </summary>
        double[] Triangulation(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType,
                               ProjectionType projectionType = ProjectionType.Cartesian);

        /// <summary>
        /// The samples around each location (within the relative search size of its cell),
        /// combined by the method: one value per location; -999 where fewer than the minimum number
        /// of samples are found.
        /// </summary>
        double[] Averaging(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType,
                           GridCellAveragingMethod gridCellAveragingMethod, int minimumNumberOfSamples, double relativeSearchSize,
                           ProjectionType projectionType = ProjectionType.Cartesian);
    }
}
