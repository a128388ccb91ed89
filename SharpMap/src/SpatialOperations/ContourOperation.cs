/*
 * Generates sample points along the mask's contours: each contour is walked at a fixed spacing,
 * and every sample gets the same default value. GetPoints drives the walk through
 * GetSampleLocations. ValidateSampleDistance lets callers check a spacing against the sample limit
 * before using it, measuring length the same way as the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using ObraZo.Utils.Aop;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Samples along the lines (or polygon outlines) of the mask: a sample every
    /// <see cref="DesiredSampleSpacing"/> along each line, each with <see cref="DefaultValue"/>.
    /// </summary>
    [Entity]
    public class ContourOperation : SampleSpatialOperation
    {
        /// <summary>
        /// The most samples a contour operation may make.
        /// </summary>
        public const int MaximumNumberOfSamples = 20000;

        private double defaultValue;
        private double desiredSampleSpacing;

        protected ContourOperation()
        {
        }

        public ContourOperation(bool hasMainInput) : base(hasMainInput)
        {
            // Adds the mask input, which accepts features.
            Inputs.Add(new SpatialOperationData(this) { Name = MaskInputName, FeatureType = typeof(IFeature) });
        }

        public virtual double DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                SetDirty();
            }
        }

        public virtual double DesiredSampleSpacing
        {
            get { return desiredSampleSpacing; }
            set
            {
                desiredSampleSpacing = value;
                SetDirty();
            }
        }

        public override IEnumerable<IPointValue> GetPoints()
        {
            // ToList makes the result a fixed list, so the contours are walked once per call and
            // not again on each enumeration.
            return Contours.SelectMany(c => GetSampleLocations(c.Coordinates, DesiredSampleSpacing))
                           .Select(c => (IPointValue) new PointValue { X = c.X, Y = c.Y, Value = DefaultValue })
                           .ToList();
        }

        /// <summary>
        /// A spacing is valid when it is positive and gives at most
        /// <see cref="MaximumNumberOfSamples"/> samples along the geometries.
        /// </summary>
        public static bool ValidateSampleDistance(double spacing, IEnumerable<IFeature> features)
        {
            // NaN, infinite, zero and negative spacings are refused before any division by the
            // spacing.
            if (double.IsNaN(spacing) || double.IsInfinity(spacing) || spacing <= 0)
            {
                return false;
            }
            var count = 0.0;
            foreach (var feature in features.Where(f => f.Geometry != null))
            {
                // The estimate per feature is its length divided by the spacing, rounded down,
                // plus one for the start. For example, length 1000 at spacing 0.1 adds 10001, so
                // two such features pass 20000 and the method stops early with false.
                count += Math.Floor(GetLength(feature.Geometry.Coordinates) / spacing) + 1;
                if (count > MaximumNumberOfSamples)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Points at 0, spacing, 2 * spacing, ... along the line, and its end point when the last
        /// sample is not there (not for a closed line, whose end is its start).
        /// </summary>
        private static IEnumerable<Coordinate> GetSampleLocations(IList<Coordinate> coordinates, double spacing)
        {
            if (coordinates.Count == 0 || spacing <= 0)
            {
                yield break;
            }

            // The start point is always a sample for any non-empty line.
            yield return new Coordinate(coordinates[0].X, coordinates[0].Y);
            var nextDistance = spacing;
            var travelled = 0.0;
            for (var i = 1; i < coordinates.Count; i++)
            {
                var from = coordinates[i - 1];
                var to = coordinates[i];
                var length = Distance(from, to);
                // Every sample that falls within this segment is placed. The small tolerance,
                // scaled by the spacing, lets a sample that lands on the segment end through
                // despite rounding. Zero-length segments are skipped, which avoids dividing by
                // zero.
                while (length > 0 && nextDistance <= travelled + length + 1e-9 * spacing)
                {
                    // The fraction is capped at 1 where the tolerance lets the distance overshoot
                    // the segment slightly.
                    var fraction = Math.Min(1.0, (nextDistance - travelled) / length);
                    var isLineEnd = i == coordinates.Count - 1 && fraction >= 1.0;
                    // On a closed line, a sample that lands exactly on the end is dropped, because
                    // the end is the start and was already sampled.
                    if (!(isLineEnd && IsClosed(coordinates)))
                    {
                        yield return new Coordinate(from.X + fraction * (to.X - from.X), from.Y + fraction * (to.Y - from.Y));
                    }
                    nextDistance += spacing;
                }
                travelled += length;
            }

            var last = coordinates[coordinates.Count - 1];
            // The end point is added unless a sample already lies there. For (0,0)-(10,0) at
            // spacing 4 the samples are at 0, 4 and 8; then 8 < 10, so (10,0) is added. At spacing
            // 5 the sample at 10 is made in the loop, and 10 < 10 adds nothing.
            if (!IsClosed(coordinates) && nextDistance - spacing < travelled - 1e-9 * spacing)
            {
                yield return new Coordinate(last.X, last.Y);
            }
        }

        private static bool IsClosed(IList<Coordinate> coordinates)
        {
            // More than two points are needed, so a two-point line with equal ends counts as open.
            return coordinates.Count > 2 && coordinates[0].X == coordinates[coordinates.Count - 1].X &&
                   coordinates[0].Y == coordinates[coordinates.Count - 1].Y;
        }

        private static double GetLength(IList<Coordinate> coordinates)
        {
            var length = 0.0;
            for (var i = 1; i < coordinates.Count; i++)
            {
                length += Distance(coordinates[i - 1], coordinates[i]);
            }
            return length;
        }

        private static double Distance(Coordinate a, Coordinate b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
    }
}
