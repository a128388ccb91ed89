/*
 * Builds a point-cloud output from the points a subclass supplies through GetPoints, optionally
 * prefixed by copies of the points in a main input registered at construction. OnExecute calls
 * GetPoints, clones what it returns, and hands a new PointCloudFeatureProvider in the operation's
 * coordinate system to Output. HasMainInput decides whether the input exists, whether existing
 * points are kept, and whether the operation starts a new set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using log4net;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Properties;

using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Base class for operations that sample from a (possibly optional) geometry.
    /// It writes all points, using cloned <see cref="IPointValue"/>s.
    /// </summary>
    
    public abstract class SampleSpatialOperation : SpatialOperation
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(SampleSpatialOperation));

        /// <summary>
        /// Leaves HasMainInput false and registers no input, so the result holds only the sampled
        /// points.
        /// </summary>
        protected SampleSpatialOperation(){}
        protected SampleSpatialOperation(bool hasMainInput)
        {
            HasMainInput = hasMainInput;
            if (HasMainInput)
            {
                // The main input is declared to carry IPointValue features, which OnExecute later
                // casts them to.
                Inputs.Add(new SpatialOperationData(this) {Name = MainInputName, FeatureType = typeof (IPointValue)});
            }
        }

        public virtual bool HasMainInput { get; protected set; }

        protected override void OnExecute()
        {
            // Stays empty if GetPoints fails or returns nothing, so the output can still be built
            // after the catch.
            var points = Enumerable.Empty<IPointValue>();

            try
            {
                var newPoints = GetPoints(); // can be empty
                // An empty or null result without main input returns here with an empty point cloud;
                // with main input, only the main-input points are copied.
                if (newPoints == null || !newPoints.Any())
                {
                    if (!HasMainInput)
                    {
                        Output.Provider = GetEmptyProviderOrNull();
                        return;
                    }
                }
                else
                {
                    // Select is lazy, so the clones are made only when the list is built for the
                    // output.
                    points = newPoints.Select(p => (IPointValue)p.Clone());
                }
            }
            catch (Exception e)
            {
                // The error is only logged and execution continues with no new points.
                log.ErrorFormat(Resources.SampleSpatialOperation_OnExecute_Could_not_get_the_points____0_, e.Message);
            }

            Output.Provider = new PointCloudFeatureProvider
            {
                PointCloud = new PointCloud
                    {
                       
                       PointValues = HasMainInput  
                            ? MainInput.Provider.Features.Cast<IPointValue>().Select(p => (IPointValue)p.Clone()).Concat(points).ToList()
                            : points.ToList(),
                        CoordinateSystem = CoordinateSystem
                    },
                CoordinateSystem = CoordinateSystem
            };
        }

        protected override IFeatureProvider GetEmptyProviderOrNull()
        {
            // Returns an empty point cloud rather than null.
            return new PointCloudFeatureProvider { PointCloud = new PointCloud(), CoordinateSystem = CoordinateSystem };
        }

        public override bool StartsNewSet
        {
            get { return !HasMainInput; }
        }

        public abstract IEnumerable<IPointValue> GetPoints();
    }
}
