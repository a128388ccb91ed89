using System.Collections.Generic;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace SharpMap.Api.SpatialOperations
{
    /// <summary>
    /// An operation on spatial data (coverages, point clouds, features): reads its inputs, writes
    /// its output, and runs inside a spatial operation set.
    /// </summary>
    public interface ISpatialOperation : IUnique<long>, INameable
    {
        string Name { get; set; }

        IEventedList<ISpatialOperationData> Inputs { get; set; }

        ISpatialOperationData Output { get; set; }

        /// <summary>
        /// A disabled operation passes its main input on unchanged.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// The output is out of date with the inputs or the settings.
        /// </summary>
        bool Dirty { get; }

        ICoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// Transforms the data of the operation into the target system of the transformation.
        /// </summary>
        void Transform(ICoordinateTransformation transformation);

        IEnumerable<IFeatureProvider> GetAllFeatureProviders();

        void Execute();

        ISpatialOperationSet Parent { get; set; }

        void SetDirty();

        /// <summary>
        /// The operation is added to a set as the start of a new (nested) set.
        /// </summary>
        bool StartsNewSet { get; }
    }
}
