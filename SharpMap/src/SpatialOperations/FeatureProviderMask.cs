/*
 * Masks coverage values and features against a set of polygons and points, selecting what lies
 * inside them (FilterInterior true, the default) or what lies outside. For coverages,
 * InitialiseAccessDelegates picks per-type delegates that turn a flat value index into a location
 * and read or write that value. The polygon and point mask passes then walk every index, reject
 * quickly with bounding envelopes, test the exact shape or snapped point, and write back what the
 * inner or outer callback returns. FilterCoverageByPolygons reuses the polygon pass with a setter
 * that does nothing, so it collects located values instead of changing them. Features are filtered
 * by two lazy iterator passes, and static helpers find and set the value nearest a coordinate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Properties;
using SharpMap.Utilities;
using ObraZo.Utils.Collections.Extensions;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Holds the mask shapes and the mode; the same instance can mask coverages or feature lists,
    /// and the shapes are read when each operation runs.
    /// </summary>
    public class FeatureProviderMask
    {
        public FeatureProviderMask()
        {
            // True means the inner callback and the returned features refer to locations inside
            // the mask; false swaps both to the outside.
            FilterInterior = true;
            Polygons = new List<Polygon>();
            Points = new List<Point>();
            // Tolerance is a fraction of the coordinates' magnitude, not an absolute distance, so
            // matching stays scale independent.
            RelativeSnappingDistance = 1e-5; // relative: 0.001% of second term
        }

        public IList<Polygon> Polygons { get; set; }
        public IList<Point> Points { get; set; }
        public bool FilterInterior { private get; set; }
        public double RelativeSnappingDistance { get; set; }

        /// <summary>
        /// Treats two coordinates as one when squared distance &lt;= r² * |c1 + c2|². Example:
        /// (100000,0) and (100001,0) give 1 &lt;= 1e-10 * 200001² ≈ 4, so they match; near the
        /// origin c1 + c2 is tiny and only near-exact matches pass.
        /// </summary>
        private bool EqualCoordinates(Coordinate c1, Coordinate c2)
        {
            var term1A = c1.X - c2.X;
            var term2A = c1.X + c2.X;
            var term1B = c1.Y - c2.Y;
            var term2B = c1.Y + c2.Y;
            return term1A * term1A + term1B * term1B <= RelativeSnappingDistance * RelativeSnappingDistance * (term2A * term2A + term2B * term2B);
        }

        /// <summary>
        /// Either callback may be null, which leaves those values untouched. When both Polygons and
        /// Points are set, the point pass runs second and reads the values the polygon pass wrote,
        /// so each location is processed twice.
        /// </summary>
        public void ApplyToCoverage<T>(ICoverage coverage,
                                       Func<Coordinate, T, T> innerValuesAction,
                                       Func<Coordinate, T, T> outerValuesAction = null)
            where T: IConvertible
        {
            Func<ICoverage, int, Coordinate> locationTransform;
            Func<ICoverage, int, T> getCoverageValue;
            Action<ICoverage, int, T> setCoverageValue;
            
            // Throws NotImplementedException for an unsupported coverage type before any value is
            // touched.
            InitialiseAccessDelegates(coverage, out locationTransform, out getCoverageValue, out setCoverageValue);

            if(Polygons.Any())
            {
                ApplyPolygonMaskToCoverage(coverage, innerValuesAction, outerValuesAction, locationTransform, getCoverageValue, setCoverageValue);
            }
            if(Points.Any())
            {
                ApplyPointMaskToCoverage(coverage, innerValuesAction, outerValuesAction, locationTransform, getCoverageValue, setCoverageValue);
            }
        }

        private void ApplyPointMaskToCoverage<T>(ICoverage coverage,
            Func<Coordinate, T, T> innerValuesAction,
            Func<Coordinate, T, T> outerValuesAction,
            Func<ICoverage, int, Coordinate> locationTransform, 
            Func<ICoverage, int, T> getCoverageValue,
            Action<ICoverage, int, T> setCoverageValue) where T : IConvertible
        {
            // Bounding box of all points gives a cheap reject before the per-point comparison.
            Envelope outerenvelope = null;
            if (Points.Any())
            {
                outerenvelope = new Envelope(Points.Min(e => e.X),
                    Points.Max(e => e.X),
                    Points.Min(e => e.Y),
                    Points.Max(e => e.Y));
            }

            // In exterior mode the callbacks swap roles: the inner callback runs on locations away
            // from the points and the outer one on matching locations.
            Func<Coordinate, T, T> actionInside = FilterInterior
                                                      ? innerValuesAction
                                                      : outerValuesAction;
            Func<Coordinate, T, T> actionOutside = FilterInterior
                                                       ? outerValuesAction
                                                       : innerValuesAction;

            // For two-argument coverages this count spans both dimensions; the two-argument
            // accessors decode the flat index.
            int noLocations = coverage.Components[0].Values.Count;
            var coordinates = Points.Select(p => p.Coordinate).ToList();
            
            for (int i = 0; i < noLocations; i++)
            {
                Coordinate location = locationTransform.Invoke(coverage, i);
                bool coordinateInPoints = false;
                if (outerenvelope == null || outerenvelope.Contains(location))
                {
                    // Linear scan over all points for each location, so the cost grows with
                    // locations times points.
                    coordinateInPoints = coordinates.Any(c => EqualCoordinates(c, location));
                }

                // Exactly one of the two branches below runs per location, because they test
                // opposite values of the same flag.
                if (actionInside != null && coordinateInPoints)
                {
                    T value = getCoverageValue.Invoke(coverage, i);
                    setCoverageValue.Invoke(coverage, i, actionInside.Invoke(location, value));
                }

                if (actionOutside != null && !coordinateInPoints)
                {
                    T value = getCoverageValue.Invoke(coverage, i);
                    setCoverageValue.Invoke(coverage, i, actionOutside.Invoke(location, value));
                }
            }
        }

        private void ApplyPolygonMaskToCoverage<T>(ICoverage coverage,
                                                   Func<Coordinate, T, T> innerValuesAction,
                                                   Func<Coordinate, T, T> outerValuesAction,
                                                   Func<ICoverage, int, Coordinate> locationTransform,
                                                   Func<ICoverage, int, T> getCoverageValue,
                                                   Action<ICoverage, int, T> setCoverageValue)
            where T : IConvertible
        {
            // This list is index-aligned with Polygons; the polIndex counter in the loop below
            // depends on that order.
            List<Envelope> envelopes = Polygons.Select(p => p.EnvelopeInternal).ToList();
            Envelope outerEnvelope = null;
            if(envelopes.Any())
            {
                outerEnvelope = new Envelope(envelopes.Min(e => e.MinX), 
                                             envelopes.Max(e => e.MaxX), 
                                             envelopes.Min(e => e.MinY), 
                                             envelopes.Max(e => e.MaxY));
            }
            
            Func<Coordinate, T, T> actionInside = FilterInterior
                                                      ? innerValuesAction
                                                      : outerValuesAction;
            Func<Coordinate, T, T> actionOutside = FilterInterior
                                                       ? outerValuesAction
                                                       : innerValuesAction;

            int noLocations = coverage.Components[0].Values.Count;

            // precalc the polygon coordinate collections, pip algoritm expects double[]
            var polygonCoordinateCache =
                new Dictionary<Polygon, Tuple<double[], double[]>>();
            foreach (Polygon polygon in Polygons)
            {
                // X and Y arrays are built once per polygon rather than once per location; a
                // polygon listed twice shares one cache entry.
                polygonCoordinateCache[polygon] = new Tuple<double[], double[]>(polygon.Coordinates.Select(c => c.X).ToArray(),
                                                                                polygon.Coordinates.Select(c => c.Y).ToArray());
            }

            for (int i = 0; i < noLocations; i++)
            {
                Coordinate location = locationTransform.Invoke(coverage, i);
                bool insidePolygon = false;
                if (outerEnvelope == null || outerEnvelope.Contains(location))
                {
                    int polIndex = 0;
                    foreach (Polygon polygon in Polygons)
                    {
                        // The polygon's own envelope is checked first, so the exact
                        // point-in-polygon test only runs for nearby locations.
                        if (envelopes[polIndex++].Contains(location))
                        {
                            Tuple<double[], double[]> polcoords = polygonCoordinateCache[polygon];
                            insidePolygon = PointInPolygon.IsPointInPolygon(location.X, location.Y, 
                                                                            polygon.NumPoints, 
                                                                            polcoords.Item1, 
                                                                            polcoords.Item2);
                            // insidePolygon is overwritten by each tested polygon; breaking on the
                            // first hit keeps it true once any polygon contains the location.
                            if(insidePolygon)
                            {
                                break;
                            }
                        }
                    }
                }
                
                // A null action here or below leaves the value as it is, which is how callers
                // apply only one side of the mask.
                if (actionInside != null && insidePolygon)
                {
                    T value = getCoverageValue.Invoke(coverage, i);
                    setCoverageValue.Invoke(coverage, i, actionInside.Invoke(location, value));
                }

                if (actionOutside != null && !insidePolygon)
                {
                    T value = getCoverageValue.Invoke(coverage, i);
                    setCoverageValue.Invoke(coverage, i, actionOutside.Invoke(location, value));
                }
            }
        }

        /// <summary>
        /// Returns coordinates whose Z carries the coverage value. The value delegates use double,
        /// so stored values are unboxed as double.
        /// </summary>
        public IEnumerable<Coordinate> FilterCoverageByPolygons(ICoverage coverage)
        {
            Func<ICoverage, int, Coordinate> locationTransform;
            Func<ICoverage, int, double> getCoverageValue;
            Action<ICoverage, int, double> setCoverageValue;
            
            InitialiseAccessDelegates(coverage, out locationTransform, out getCoverageValue, out setCoverageValue);
            
            // Used only as the initial capacity of the result list.
            int noLocations = coverage.GetValues().Count;
            
            IList<Coordinate> coordinates = new List<Coordinate>(noLocations);
            if(Polygons.Any())
            {
                // The inner callback records the location with its value in Z and returns the
                // value unchanged; the setter does nothing, so the coverage is not modified. In
                // exterior mode the inner callback runs on outside locations, so those are the
                // ones collected.
                ApplyPolygonMaskToCoverage(coverage, 
                    (c,v) => { c.Z = v; 
                               coordinates.Add(c); 
                               return v; }, 
                    (c,v) => v,
                    locationTransform, 
                    getCoverageValue,
                    (c, i, x) => { });
            }
            else
            {
                // With no polygons every location is returned, whatever the mode.
                coordinates.AddRange(Enumerable.Range(0, noLocations).Select(i =>
                    {
                            Coordinate co = locationTransform.Invoke(coverage, i);
                            co.Z = getCoverageValue.Invoke(coverage, i);
                            return co;
                    }));
            }

            return coordinates;
        }

        /// <summary>
        /// The feature list is copied once up front; the two filter passes are iterators that run
        /// when the result is enumerated.
        /// </summary>
        public IEnumerable<IFeature> FilterFeatures(IFeatureProvider featureProvider)
        {
            List<IFeature> features = featureProvider.Features.OfType<IFeature>().ToList();
            if(FilterInterior)
            {
                // Interior mode returns the union: features inside any polygon followed by
                // features matching any point, so a feature meeting both tests appears twice.
                return FilterFeaturesByPolygons(features, featureProvider.FeatureType).
                    Concat(FilterFeaturesByPoints(features, featureProvider.FeatureType));
            }
            // Exterior mode chains the passes; ToList runs the polygon pass fully, and the point
            // pass then keeps only survivors that match no point.
            return FilterFeaturesByPoints(FilterFeaturesByPolygons(features, featureProvider.FeatureType).ToList(),featureProvider.FeatureType);
        }

        private IEnumerable<IFeature> FilterFeaturesByPolygons(IList<IFeature> features, Type featureType)
        {
            // With no polygons, interior mode selects nothing and exterior mode passes every
            // feature through.
            if (!Polygons.Any())
            {
                if (FilterInterior) yield break;
                foreach (IFeature f in features)
                {
                    yield return f;
                }
            } 
            else if(typeof(IPointValue).IsAssignableFrom(featureType))
            {
                // grid points
                foreach (IPointValue pointValue in features.Cast<IPointValue>())
                {
                    // Cheap envelope test on the raw X and Y before the exact geometric Contains.
                    if (Polygons.Any(p => p.EnvelopeInternal.Contains(pointValue.X, pointValue.Y) && p.Contains(pointValue.Geometry)))
                    {
                        if (FilterInterior)
                            yield return pointValue;
                    }
                    else
                    {
                        if (!FilterInterior)
                            yield return pointValue;
                    }
                }
            }
            else
            {
                // other features
                foreach (IFeature feature in features)
                {
                    // Each polygon is tested separately, so a feature that spans two polygons
                    // without lying in one of them counts as outside.
                    if (Polygons.Any(p => p.Contains(feature.Geometry)))
                    {
                        if (FilterInterior)
                            yield return feature;
                    }
                    else
                    {
                        if (!FilterInterior)
                            yield return feature;
                    }
                }
            }
        }

        private IEnumerable<IFeature> FilterFeaturesByPoints(IList<IFeature> features, Type featureType)
        {
            // Same empty-set rule as for polygons: nothing in interior mode, everything in
            // exterior mode.
            if (!Points.Any())
            {
                if (FilterInterior) yield break;
                else
                {
                    foreach (IFeature f in features)
                    {
                        yield return f;
                    }
                }
            }
            else
            {
                var coordinates = Points.Select(p => p.Coordinate).ToList();
                Envelope outerenvelope = null;
                if (coordinates.Any())
                {
                    outerenvelope = new Envelope(coordinates.Min(e => e.X),
                        coordinates.Max(e => e.X),
                        coordinates.Min(e => e.Y),
                        coordinates.Max(e => e.Y));
                }

                if(typeof(IPointValue).IsAssignableFrom(featureType))
                {
                    // grid points
                    foreach (IPointValue pointValue in features.Cast<IPointValue>())
                    {
                        // Grid points are compared by their X and Y through the relative snapping
                        // test.
                        if (outerenvelope != null && outerenvelope.Contains(pointValue.X, pointValue.Y) && coordinates.Any(c => EqualCoordinates(c, new Coordinate(pointValue.X, pointValue.Y))))
                        {
                            if (FilterInterior)
                                yield return pointValue;
                        }
                        else
                        {
                            if (!FilterInterior)
                                yield return pointValue;
                        }
                    }
                }
                else
                {
                    // other features
                    foreach (IFeature feature in features)
                    {
                        // Only point geometries can match; lines and polygons always fall on the
                        // outside branch.
                        if (feature.Geometry is IPoint && outerenvelope != null && outerenvelope.Contains(feature.Geometry.Coordinate.X, feature.Geometry.Coordinate.Y) && coordinates.Any(c => EqualCoordinates(c, feature.Geometry.Coordinate)))
                        {
                            if (FilterInterior)
                                yield return feature;
                        }
                        else
                        {
                            if (!FilterInterior)
                                yield return feature;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes value at the coverage location nearest to point; nothing is written when no index
        /// is found (-1).
        /// </summary>
        public static void SetNearestPointValue<T>(ICoverage coverage, Coordinate point, T value, ICoordinateSystem coordinateSystem) 
            where T: IConvertible
        {
            Func<ICoverage, int, Coordinate> locationTransform;
            Func<ICoverage, int, T> getCoverageValue;
            Action<ICoverage, int, T> setCoverageValue;
            
            InitialiseAccessDelegates(coverage, out locationTransform, out getCoverageValue, out setCoverageValue);

            int index = GetNearestFeatureIndex(coverage, point, coordinateSystem, locationTransform);
            if (index != -1)
            {
                setCoverageValue.Invoke(coverage, index, value);
            }
        }

        private static int GetNearestFeatureIndex(ICoverage coverage, Coordinate point, ICoordinateSystem coordinateSystem, Func<ICoverage, int, Coordinate> locationTransform)
        {
            // Unstructured grids answer the lookup themselves; their result is returned as it is,
            // so -1 still means no match.
            var unstructuredgridcoverage = coverage as UnstructuredGridCoverage;
            if (unstructuredgridcoverage != null)
            {
                return unstructuredgridcoverage.GetFeatureIndexAtCoordinate(point);
            }
            else
            {
                // Brute-force scan over all locations; starting at double.MaxValue with index -1
                // makes an empty coverage return -1.
                int noLocations = coverage.Components[0].Values.Count;
                double minimumdist = double.MaxValue;
                int minimumindex = -1;

                for (int i = 0; i < noLocations; i++)
                {
                    Coordinate location = locationTransform.Invoke(coverage, i);
                    double distancesquared;
                    if (coordinateSystem != null)
                    {
                        // This is a plain distance rather than a squared one, but it is compared
                        // only with other values from the same branch, so the ranking still holds.
                        distancesquared = GeodeticDistance.Distance(coordinateSystem, location, point);
                    }
                    else
                    {
                        // Squared planar distance; skipping the square root keeps the order of
                        // candidates the same.
                        distancesquared = (location.X - point.X) * (location.X - point.X) + (location.Y - point.Y) * (location.Y - point.Y);
                    }
               
                    // Strict comparison keeps the first index on ties.
                    if (distancesquared < minimumdist)
                    {
                        minimumdist = distancesquared;
                        minimumindex = i;
                    }
                }
            
                return minimumindex;
            }
        }

        /// <summary>
        /// Single-index counterpart of the location delegate chosen in InitialiseAccessDelegates;
        /// any other coverage type throws NotImplementedException.
        /// </summary>
        public static Coordinate GetCoverageLocation(ICoverage coverage, int i)
        {
            if (coverage is INetworkCoverage)
            {
                return GetNetworkCoverageLocation(coverage, i);
            }
            else if (coverage is UnstructuredGridVertexCoverage)
            {
                return GetUnstructuredGridVertexCoverageLocation(coverage, i);
            }
            else if (coverage is UnstructuredGridCellCoverage)
            {
                return GetUnstructuredGridCellCoverageLocation(coverage, i);
            }
            else if (coverage is UnstructuredGridFlowLinkCoverage)
            {
                return GetUnstructuredGridFlowLinkCoverageLocation(coverage, i);
            }
            else if (coverage is IDiscreteGridPointCoverage)
            {
                return GetDiscreteGridPointCoverageLocation(coverage, i);
            }
            else if (coverage is IRegularGridCoverage)
            {
                return GetRegularGridCoverageLocation(coverage, i);
            }
            else
            {
                throw new NotImplementedException(String.Format(Resources.FeatureProviderMask_SpatialDataTypeNotSupported, coverage.GetType()));
            }
        }

        // prefill the delegates to access the different underlying coverage/time series structures
        private static void InitialiseAccessDelegates<T>(ICoverage coverage,
                                                         out Func<ICoverage, int, Coordinate> locationTransform,
                                                         out Func<ICoverage, int, T> getCoverageValue,
                                                         out Action<ICoverage, int, T> setCoverageValue)
            where T: IConvertible
        {
            // Defaults are the single-argument value accessors; only discrete grid point coverages
            // replace them below.
            locationTransform = null;
            getCoverageValue = GetCoverageValueSingleArgument<T>;
            setCoverageValue = SetCoverageValueSingleArgument;
            
            // The unstructured subtype checks run in sequence, so a later match overwrites an
            // earlier one.
            if (coverage is UnstructuredGridCoverage)
            {
                // for unstructured vertex, cell and flow link type coverages
                if (coverage is UnstructuredGridVertexCoverage)
                {
                    locationTransform = GetUnstructuredGridVertexCoverageLocation;
                }

                if (coverage is UnstructuredGridCellCoverage)
                {
                    locationTransform = GetUnstructuredGridCellCoverageLocation;
                }

                if (coverage is UnstructuredGridFlowLinkCoverage)
                {
                    locationTransform = GetUnstructuredGridFlowLinkCoverageLocation;
                    return;
                }
            }
            else if (coverage is INetworkCoverage)
            {
                // INetworkCoverage
                locationTransform = GetNetworkCoverageLocation;
                return;
            } 
            else if (coverage is IDiscreteGridPointCoverage)
            {
                locationTransform = GetDiscreteGridPointCoverageLocation;
                // Discrete grid point values live in a two-dimensional array, so reads and writes
                // need the two-argument accessors.
                getCoverageValue = GetCoverageValueTwoArguments<T>;
                setCoverageValue = SetCoverageValueTwoArguments;
                return;
            }
            else if (coverage is IRegularGridCoverage)
            {
                locationTransform = GetRegularGridCoverageLocation;
                return;
            }
            else
            {
                throw new NotImplementedException(String.Format(Resources.FeatureProviderMask_SpatialDataTypeNotSupported, coverage.GetType()));
            }
        }

        private static void SetCoverageValueSingleArgument<T>(ICoverage cov, int i, T value) where T: IConvertible
        {
            // The flat index addresses the first component directly, matching the order used by
            // the location delegates.
            cov.Components[0].Values[i] = value;
        }

        private static T GetCoverageValueSingleArgument<T>(ICoverage cov, int i) where T:IConvertible
        {
            // Unboxing cast, so the stored object must be exactly of type T.
            return (T)cov.Components[0].Values[i];
        }

        private static void SetCoverageValueTwoArguments<T>(ICoverage cov, int i, T value) where T: IConvertible
        {
            // The flat index is split by the size of the second argument: with size2 = 50, i = 123
            // gives t = 2 and idx = 23.
            int size2 = cov.Arguments[1].FixedSize;
            int t = i / size2;
            int idx = i - t * size2;
            cov.Components[0].Values[t, idx] = value;
        }

        private static T GetCoverageValueTwoArguments<T>(ICoverage cov, int i) where T: IConvertible
        {
            int size2 = cov.Arguments[1].FixedSize;
            int t = i / size2;
            int idx = i - t * size2;
            return (T) cov.Components[0].Values[t, idx];
        }

        private static Coordinate GetDiscreteGridPointCoverageLocation(ICoverage coverage, int i)
        {
            var coverageDiscreteGridPointCoverage = coverage as IDiscreteGridPointCoverage;
            // Returns null for any other coverage type.
            if (coverageDiscreteGridPointCoverage == null) return null;

            double x = coverageDiscreteGridPointCoverage.X.Values[i];
            double y = coverageDiscreteGridPointCoverage.Y.Values[i];

            return new Coordinate(x, y);
        }

        /// <summary>
        /// The values of a regular grid are stored row by row with x varying fastest (after time,
        /// when time-dependent), so the flat index i lies at x column i % SizeX and y row
        /// i / SizeX % SizeY.
        /// </summary>
        private static Coordinate GetRegularGridCoverageLocation(ICoverage coverage, int i)
        {
            var grid = (IRegularGridCoverage) coverage;
            // Example: SizeX = 4, SizeY = 3, i = 14 gives x column 14 % 4 = 2 and y row 14 / 4 % 3
            // = 0.
            return new Coordinate(grid.X.Values[i % grid.SizeX], grid.Y.Values[i / grid.SizeX % grid.SizeY]);
        }

        private static Coordinate GetNetworkCoverageLocation(ICoverage coverage, int i)
        {
            // The first argument holds network locations; the location is the coordinate of that
            // location's geometry.
            return ((INetworkLocation)coverage.Arguments[0].Values[i]).Geometry.Coordinate;
        }

        private static Coordinate GetUnstructuredGridVertexCoverageLocation(ICoverage coverage, int i)
        {
            // The first argument holds vertex indices into the grid, not coordinates.
            int vertexindex = (int) coverage.Arguments[0].Values[i];
            return ((UnstructuredGridCoverage) coverage).Grid.Vertices[vertexindex];
        }

        private static Coordinate GetUnstructuredGridCellCoverageLocation(ICoverage coverage, int i)
        {
            int cellindex = (int) coverage.Arguments[0].Values[i];
            // Cell values are placed at the cell center.
            return ((UnstructuredGridCoverage) coverage).Grid.Cells[cellindex].Center;
        }

        private static Coordinate GetUnstructuredGridFlowLinkCoverageLocation(ICoverage coverage, int i)
        {
            int flowlinkindex = (int) coverage.Arguments[0].Values[i];
            var grid = ((UnstructuredGridCoverage) coverage).Grid;
            // Flow link values are placed at the center of the link's edge, computed against the
            // grid.
            return grid.FlowLinks[flowlinkindex].Edge.GetEdgeCenter(grid);
        }
    }
}
