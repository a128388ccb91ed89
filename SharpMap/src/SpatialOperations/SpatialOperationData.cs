using System;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// An input or the output of a spatial operation. Linked to another data item (its Source) it
    /// gives that item's provider, so an operation reads the current output of the operation
    /// before it; the events of the source pass on through it (entity bubbling).
    /// </summary>
    [Entity]
    public class SpatialOperationData : Unique<long>, ISpatialOperationData
    {
        private IFeatureProvider provider;

        /// <summary>
        /// For loading; the operation is set by the loader.
        /// </summary>
        protected SpatialOperationData()
        {
        }

        public SpatialOperationData(ISpatialOperation operation)
        {
            Operation = operation;
        }

        public virtual string Name { get; set; }

        public virtual Type FeatureType { get; set; }

        /// <summary>
        /// A new provider makes the data up to date.
        /// </summary>
        public virtual IFeatureProvider Provider
        {
            get { return Source != null ? Source.Provider : provider; }
            set
            {
                provider = value;
                Dirty = false;
            }
        }

        public virtual ISpatialOperationData Source { get; set; }

        [Aggregation]
        public virtual ISpatialOperation Operation { get; protected set; }

        public virtual bool Dirty { get; set; }

        public virtual void SetDirty()
        {
            if (!Dirty)
            {
                Dirty = true;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
