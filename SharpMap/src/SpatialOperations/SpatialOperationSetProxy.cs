/*
 * Presents another spatial operation set through a proxy by passing almost every member call on to
 * the set held in Source. The proxy keeps only two pieces of state: its own Id and the Source
 * reference. Members that read Source without checking it need a Source to be assigned before they
 * are used. Those that do check it fall back to doing nothing, returning null or returning an
 * empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Proxy of a set of operations.
    /// N.B. when adding members, pass their calls on to the inner source.
    /// </summary>
    [Entity] // entity aspect
    public class SpatialOperationSetProxy : ISpatialOperationSet, INameable
    {
        /// <summary>
        /// Kept on the proxy itself and not forwarded, so the proxy's Id can differ from the Id of
        /// its source.
        /// </summary>
        private long id;
        private ISpatialOperationSet source;

        #region ISpatialOperation & ISpatialOperationSet Members that we have to implement

        public virtual long Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Read straight from Source with no null check, so a Source must already be set.
        /// </summary>
        public virtual bool Dirty
        {
            get { return Source.Dirty; }
        }

        /// <summary>
        /// With no Source, reads give null and assignments are dropped.
        /// </summary>
        public virtual ICoordinateSystem CoordinateSystem
        {
            get
            {
                if (Source != null)
                    return Source.CoordinateSystem;
                return null;
            }
            set
            {
                if (Source != null)
                    Source.CoordinateSystem = value;
            }
        }

        /// <summary>
        /// Reports the proxy's own type rather than the type of the wrapped set.
        /// </summary>
        public virtual Type GetEntityType()
        {
            return typeof (SpatialOperationSetProxy);
        }

        #endregion

        #region base stuff
        /// <summary>
        /// The forwarding members read this property on every call, so replacing it sends all later
        /// calls to the new set.
        /// </summary>
        public virtual ISpatialOperationSet Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// The setter does nothing without a Source, but the getter dereferences Source
        /// unconditionally.
        /// </summary>
        public virtual string Name
        {
            get { return Source.Name; }
            set
            {
                if (Source == null)
                    return;
                Source.Name = value;
            }
        }

        public virtual IEventedList<ISpatialOperationData> Inputs
        {
            get { return Source.Inputs; }
            set
            {
                if (Source == null)
                    return;
                Source.Inputs = value;
            }
        }

        public virtual IEventedList<ISpatialOperation> Operations
        {
            get { return Source.Operations; }
            set
            {
                if (Source == null)
                    return;
                Source.Operations = value;
            }
        }

        public virtual IEnumerable<ISpatialOperation> GetOperationsRecursive()
        {
            return Source.GetOperationsRecursive();
        }

        public virtual ISpatialOperationData Output
        {
            get { return Source.Output; }
            set
            {
                if (Source == null)
                    return;
                Source.Output = value;
            }
        }

        /// <summary>
        /// Neither accessor checks Source.
        /// </summary>
        public virtual bool Enabled
        {
            get { return Source.Enabled; }
            set { Source.Enabled = value; }
        }
        
        public virtual void Transform(ICoordinateTransformation coordinateTransformation)
        {
            // Source is read once so that the null check and the call use the same object, even if
            // the virtual property is overridden.
            var sourceOperation = Source;
            if (sourceOperation == null)
                return;
            sourceOperation.Transform(coordinateTransformation);
        }
        public virtual IEnumerable<IFeatureProvider> GetAllFeatureProviders()
        {
            var sourceOperation = Source;
            // Gives an empty sequence rather than null, so callers can enumerate the result
            // without a check.
            if (sourceOperation == null)
                return Enumerable.Empty<IFeatureProvider>();
            return sourceOperation.GetAllFeatureProviders();
        }
        public virtual void Execute()
        {
            Source.Execute();
        }

        [Aggregation]
        public virtual ISpatialOperationSet Parent
        {
            get { return Source.Parent; }
            set
            {
                if (Source == null)
                    return;
                Source.Parent = value;
            }
        }

        public virtual void SetDirty()
        {
            Source.SetDirty();
        }
        /// <summary>
        /// Always false and not taken from Source.
        /// </summary>
        public virtual bool StartsNewSet { get { return false; } }

        #endregion
    }
}
