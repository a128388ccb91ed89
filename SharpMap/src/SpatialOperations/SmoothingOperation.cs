/*
 * Smooths values of a point cloud, or of the first component of a coverage, inside the polygons in
 * Polygons by repeated inverse-distance-weighted averaging. OnExecute reads the main input and
 * builds three parallel lists: coordinates, values and an in-polygon mask. It passes them to
 * Smooth and wraps the result as Output, either in a new point cloud or in a cloned coverage.
 * Smooth narrows the mask by OperationType. It then runs IterationCount passes, and each pass
 * blends a point's value with the IDW estimate from its neighbours. The three settings are only
 * read inside Smooth, so they take effect at the next execution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils.Aop;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Geometries;
using PostSharp.Extensibility;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Smooth Spatial Operation
    /// </summary>
    public class SmoothingOperation : SpatialOperation
    {
        /// <summary>
        /// Decides which masked points Smooth may rewrite: WhereNotMissing clears points whose
        /// value equals the no-data value, WhereMissing clears points whose value differs from it,
        /// and All leaves the polygon mask unchanged.
        /// </summary>
        public enum OverwriteType
        {
            [Description("Where Not Missing")]
            WhereNotMissing,
            [Description("Where Missing")]
            WhereMissing,
            [Description("All")]
            All
        }

        /// <summary>
        /// These back the public settings; Smooth uses them as the number of passes, the overwrite
        /// rule and the exponent handed to the IDW interpolation.
        /// </summary>
        private int iterationCount;
        private OverwriteType operationType;
        private double inverseDistanceWeightExponent;

        public virtual double InverseDistanceWeightExponent
        {
            get
            {
                return inverseDistanceWeightExponent;
            }
            set
            {
                inverseDistanceWeightExponent = value;
                SetDirty();
            }
        }

        public virtual int IterationCount
        {
            get
            {
                return iterationCount;
            }
            set
            {
                iterationCount = value;
                SetDirty();
            }
        }

        public virtual OverwriteType OperationType
        {
            get
            {
                return operationType;
            }
            set
            {
                operationType = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Registers a main input and a mask input, both accepting any IFeature type.
        /// </summary>
        public SmoothingOperation()
        {
            Inputs.Add(new SpatialOperationData(this)
            {
                Name = MainInputName,
                FeatureType = typeof(IFeature)
            });
            Inputs.Add(new SpatialOperationData(this)
            {
                Name = MaskInputName,
                FeatureType = typeof(IFeature)
            });
        }

        protected override void OnExecute()
        {
            // In the point cloud branch, missing values are represented by NaN, which is passed to
            // Smooth as the no-data value.
            if (typeof(IPointValue).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                var pointCloud = MainInput.Provider.Features.Cast<IPointValue>().ToList();

                var points = new List<Coordinate>(pointCloud.Select(p => new Coordinate(p.X, p.Y)));
                IList<double> values = pointCloud.Select(p => p.Value).ToList();
                // The mask starts all false, and only points inside at least one polygon become
                // true, so points outside every polygon keep their original values.
                var mask = Enumerable.Repeat(false, values.Count).ToList();

                for (int i = 0; i < mask.Count; i++)
                {
                    foreach (Polygon polygon in Polygons)
                    {
                        // above is redundant, but the result should probably a lot faster
                        if (polygon.EnvelopeInternal.Contains(points[i]) && polygon.Contains(pointCloud[i].Geometry))
                        {
                            mask[i] = true;
                        }
                    }
                }

                IList<double> newValues = Smooth(points, values, mask, double.NaN);

                // The output is a new point cloud with the same coordinates and the smoothed
                // values, rather than the input features edited in place.
                Output.Provider = new PointCloudFeatureProvider
                                      {
                                          PointCloud = new PointCloud
                                                           {
                                                               PointValues =
                                                                   Enumerable.Range(0,
                                                                                    points.Count)
                                                                             .Select(
                                                                                 i =>
                                                                                 new PointValue
                                                                                     {
                                                                                         X = points[i].X,
                                                                                         Y = points[i].Y,
                                                                                         Value =
                                                                                             newValues[i]
                                                                                     }).ToList<IPointValue>(),
                                                               CoordinateSystem = CoordinateSystem
                                                           },
                                          CoordinateSystem = CoordinateSystem
                                      };
            }
            else if (typeof(ICoverage).IsAssignableFrom(MainInput.Provider.FeatureType))
            {
                // Only the provider's first feature and that coverage's first component are
                // smoothed.
                var coverage = MainInput.Provider.GetFeature(0) as ICoverage;

                IList<double> values = coverage.Components[0].Values.Cast<double>().ToList();
                var points = new List<Coordinate>();
                IList<bool> mask = Enumerable.Repeat(false, values.Count).ToList();

                for (int i = 0; i < values.Count; i++)
                {
                    // Locations are appended in the same order as values, so index i refers to the
                    // same cell in points, values and mask.
                    Coordinate c = FeatureProviderMask.GetCoverageLocation(coverage, i);
                    points.Add(c);
                    // above is redundant, but the result should probably a lot faster
                    foreach (Polygon polygon in Polygons)
                    {
                        if (polygon.EnvelopeInternal.Contains(c) && polygon.Contains(new Point(c)))
                        {
                            mask[i] = true;
                        }
                    }
                }

                IList<double> newValues = Smooth(points, values, mask, (double)coverage.Components[0].NoDataValue);

                var clone = (ICoverage)coverage.Clone();

                // An empty value list leaves the clone as copied, so an empty coverage passes
                // through unchanged.
                if (newValues.Any())
                {
                    clone.SetValues(newValues);
                }

                Output.Provider = new CoverageFeatureProvider
                {
                    Coverage = clone,
                    CoordinateSystem = CoordinateSystem
                };
            }
            else
            {
                // Any feature type that is neither a point value nor a coverage is rejected.
                throw new NotSupportedException("Cannot smooth input of this type: " + MainInput.Provider.FeatureType);
            }

            
        }

        /// <summary>
        /// Returns a full-length copy of values in which masked positions carry smoothed results;
        /// the lists must stay index-aligned, and a length mismatch throws.
        /// </summary>
        private IList<double> Smooth(IList<Coordinate> points, IList<double> values, IList<bool> mask, double noDataValue)
        {
            if (mask == null)
            {
                // A null mask means every point is smoothed.
                mask = Enumerable.Range(0, points.Count).Select(i => true).ToList();
            }

            if (points.Count != mask.Count || points.Count != values.Count)
            {
                throw new ArgumentException("All lists should have same length");
            }

            // Maps compact positions back to original ones. For example, mask [F,T,T,F] gives
            // indices [1,2], so currentValues[0] holds values[1] and graph point 0 is points[1].
            var indices = Enumerable.Range(0, mask.Count).Where(i => mask[i]).ToList();
            var graph = new NeighboursGraph(indices.Select(i => points[i]).ToArray());
            
            List<double> currentValues = new List<double>(indices.Select(i => values[i]));
            List<double> nextValues = new List<double>(indices.Select(i => values[i]));

            // This narrowing runs after indices and the graph are built. Points it clears remain
            // in the graph as fixed neighbours that still feed the interpolation, but they are
            // never rewritten.
            switch (OperationType)
            {
                case OverwriteType.WhereNotMissing:
                    for (int i = 0; i < points.Count; i++)
                    {
                        if (values[i] == noDataValue)
                        {
                            mask[i] = false;
                        }
                    }
                    break;
                case OverwriteType.WhereMissing:
                    for (int i = 0; i < points.Count; i++)
                    {
                        if (values[i] != noDataValue)
                        {
                            mask[i] = false;
                        }
                    }
                    break;
            }

            // An IterationCount of zero or less skips every pass, so nextValues keeps the original
            // values and the output equals the input.
            for (int k = 0; k < IterationCount; k++)
            {
                // Calculate new values
                for (int i = 0; i < indices.Count; i += 1)
                {
                    if (mask[indices[i]])
                    {
                        // The graph was built from points in indices order, so currentValues lines
                        // up with the graph's points.
                        double calculatedValue = graph.GetIdwInterpolatedValue(points[indices[i]], currentValues,
                                                                             InverseDistanceWeightExponent, noDataValue);
                        // Blends the old and estimated values. For example, an old value of 2 and
                        // an estimate of 4 give 3, and with a missing old value the estimate 4 is
                        // used alone.
                        calculatedValue = Average(currentValues[i], calculatedValue, noDataValue);

                        nextValues[i] = calculatedValue;
                    }
                }

                // Swap the buffers
                currentValues = new List<double>(nextValues);
            }

            // Starting from a copy of values keeps unmasked positions at their original value.
            var newValues = new List<double>(values);
            for (int i = 0; i < indices.Count; i++)
            {
                newValues[indices[i]] = nextValues[i];
            }
            return newValues;
        }

        /// <summary>
        /// Compute the average of two values, ignoring a value that is missing
        /// </summary>
        /// <param name="a">the first value</param>
        /// <param name="b">second value</param>
        /// <param name="noDataValue">Double.NaN or the noDataValue of the coverage</param>
        /// <returns>Average of the values, or the one value that is not missing</returns>
        private static double Average(double a, double b, double noDataValue)
        {
            // NaN never compares equal to itself, so a NaN no-data value must be detected with
            // IsNaN rather than ==.
            if (Double.IsNaN(noDataValue))
            {
                if (Double.IsNaN(a))
                {
                    return b;
                }

                if (Double.IsNaN(b))
                {
                    return a;
                }
            }
            else
            {
                // For example, with no-data -999, Average(-999, 5, -999) returns 5. When both
                // values are missing, the missing value b is returned.
                if (a == noDataValue)
                {
                    return b;
                }

                if (b == noDataValue)
                {
                    return a;
                }
            }

            return (a + b)/2;
        }

        public static bool ValidateExponent(double value)
        {
            // Both bounds are exclusive, so 0.0 and 10.0 are rejected and 9.99 is accepted.
            return value > 0.0 && value < 10.0;
        }

        public static bool ValidateIterationCount(int value)
        {
            // At least one pass is required.
            return value > 0;
        }
    }
}
