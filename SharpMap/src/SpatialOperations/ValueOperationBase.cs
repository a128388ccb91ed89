/*
 * Base for operations that change the values of a main input, either point values or a coverage,
 * only where a mask matches. Each matched location gets a mask value from GetValueForFeature, and
 * Evaluate combines it with the existing value according to OperationType. OnExecute builds a
 * FeatureProviderMask from Polygons and Points, works on a copy of the input and puts the result
 * in Output.Provider. When the main input holds neither point values nor a coverage, Output is
 * left unchanged.
 */
using System;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.Data.Providers;
using SharpMap.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Base class for all specific value operations using a mask
    /// </summary>
    public abstract class ValueOperationBase : SpatialOperation
    {
        /// <summary>
        /// Chooses how Evaluate combines the original and mask values; setting it marks the
        /// operation dirty.
        /// </summary>
        private PointwiseOperationType operationType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueOperationBase"/> class.
        /// </summary>
        protected ValueOperationBase()
        {
            // Inputs are added in this order: the main input first, then the mask.
            Inputs.Add(new SpatialOperationData(this)
            {
                Name = MainInputName,
                FeatureType = typeof (IFeature)
            });

            Inputs.Add(new SpatialOperationData(this)
            {
                Name = MaskInputName,
                FeatureType = typeof (IFeature)
            });
        }

        public virtual PointwiseOperationType OperationType
        {
            get { return operationType; }
            set
            {
                operationType = value;
                SetDirty();
            }
        }

        protected override void OnExecute()
        {
            var featureMask = new FeatureProviderMask{Polygons = Polygons.ToList(), Points = Points.ToList()};

            if (typeof(IPointValue).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                // Each point is cloned, so the main input's features stay unchanged; every feature
                // must implement ICloneable or the cast throws.
                var pointCloud = new PointCloud
                {
                    PointValues = MainInput.Provider.Features.Cast<IPointValue>().Select(pv => (IPointValue)((ICloneable)pv).Clone()).ToList(),
                    CoordinateSystem = CoordinateSystem
                };

                var pointCloudProvider = new PointCloudFeatureProvider
                {
                    PointCloud = pointCloud,
                    CoordinateSystem = CoordinateSystem
                };

                // Only points that pass the mask filter are changed. NaN is passed as the no-data
                // value, and since NaN != NaN is always true, every point counts as having data; a
                // NaN point divided by mask 2 stays NaN.
                foreach (var pointValue in featureMask.FilterFeatures(pointCloudProvider).Cast<IPointValue>())
                {
                    pointValue.Value = Evaluate(pointValue.Value, GetValueForFeature(pointValue.X, pointValue.Y), double.NaN,
                                                OperationType);
                }

                Output.Provider = pointCloudProvider;
            }
            else if (typeof(ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                // Only the first feature is used; if it is not an ICoverage, no output is set.
                var eWKTCoverage = MainInput.Provider.GetFeature(0) as ICoverage;
                if (eWKTCoverage != null)
                {
                    var resultCoverage = (ICoverage)eWKTCoverage.Clone();
                    // The first component's no-data value is unboxed as a double inside the
                    // lambda, so it must hold a double.
                    var noDataValue = resultCoverage.Components[0].NoDataValue;
                    featureMask.ApplyToCoverage<double>(resultCoverage, (c, v) => Evaluate(v, GetValueForFeature(c.X, c.Y), (double)noDataValue, OperationType), null);

                    Output.Provider = new CoverageFeatureProvider
                    {
                        Coverage = resultCoverage,
                        CoordinateSystem = CoordinateSystem
                    };
                }
            }
        }

        /// <summary>
        /// Combines values per operation type. For example, with noData -999: Add of 5 and 2 gives
        /// 7, Add of -999 and 2 stays -999, OverwriteWhereMissing of -999 and 2 gives 2, and Divide
        /// by a mask of 0 gives -999. Overwrite ignores noData, and unknown types throw.
        /// </summary>
        public static double Evaluate(double originalValue, double maskValue, double noDataValue, PointwiseOperationType operationType)
        {
            switch (operationType)
            {
                case PointwiseOperationType.Overwrite:
                    return maskValue;
                case PointwiseOperationType.OverwriteWhereMissing:
                    return (originalValue != noDataValue) ? originalValue : maskValue;
                case PointwiseOperationType.Add:
                    return (originalValue != noDataValue) ? originalValue + maskValue : originalValue;
                case PointwiseOperationType.Subtract:
                    return (originalValue != noDataValue) ? originalValue - maskValue : originalValue;
                case PointwiseOperationType.Multiply:
                    return (originalValue != noDataValue) ? originalValue * maskValue : originalValue;
                case PointwiseOperationType.Divide:
                    return (originalValue != noDataValue) ? (maskValue != 0) ? originalValue / maskValue : noDataValue : originalValue;
                case PointwiseOperationType.Maximum:
                    return (originalValue != noDataValue) ? Math.Max(originalValue, maskValue) : originalValue;
                case PointwiseOperationType.Minimum:
                    return (originalValue != noDataValue) ? Math.Min(originalValue, maskValue) : originalValue;
                default:
                    throw new NotImplementedException("Operation not supported");
            }
        }

        /// <summary>
        /// Supplies the mask value at a coordinate; it is called once for each matched point or
        /// coverage cell.
        /// </summary>
        protected abstract double GetValueForFeature(double x, double y);
    }
}
