using System;

namespace SharpMap.Api.SpatialOperations
{
    /// <summary>
    /// An input or the output of a spatial operation: its own data (<see cref="Provider"/>) or the
    /// data of another operation it is linked to (<see cref="Source"/>).
    /// </summary>
    public interface ISpatialOperationData
    {
        string Name { get; set; }

        /// <summary>
        /// The type of feature the data holds (or accepts, for an input).
        /// </summary>
        Type FeatureType { get; set; }

        /// <summary>
        /// The data: that of <see cref="Source"/> when linked.
        /// </summary>
        IFeatureProvider Provider { get; set; }

        /// <summary>
        /// The data this data follows (the output of an earlier operation).
        /// </summary>
        ISpatialOperationData Source { get; set; }

        /// <summary>
        /// The operation the data belongs to.
        /// </summary>
        ISpatialOperation Operation { get; }

        bool Dirty { get; set; }

        void SetDirty();
    }
}
