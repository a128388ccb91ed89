using System;
using System.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// Puts values given at points onto the branches of a network coverage.
    /// </summary>
    public static class NetworkCoverageHelper
    {
        /// <summary>
        /// Sets each value at the location of the coverage's network nearest to its point: on the
        /// branch whose geometry passes nearest, at the chainage of the point projected on it (the
        /// distance along the geometry scaled to the branch's length). Points farther than
        /// <paramref name="tolerance"/> from every branch are skipped.
        /// </summary>
        public static void SnapToCoverage(IEnumerable<Tuple<IPoint, double>> pointValuePairs, INetworkCoverage coverage, double tolerance)
        {
            foreach (var pointValue in pointValuePairs)
            {
                var location = GetNearestLocation(coverage.Network, pointValue.Item1.Coordinate, tolerance);
                if (location != null)
                {
                    coverage[location] = pointValue.Item2;
                }
            }
        }

        private static INetworkLocation GetNearestLocation(INetwork network, Coordinate point, double tolerance)
        {
            IBranch nearestBranch = null;
            var nearestDistance = double.MaxValue;
            var nearestChainage = 0.0;
            foreach (var branch in network.Branches)
            {
                if (branch.Geometry == null)
                {
                    continue;
                }
                var coordinates = branch.Geometry.Coordinates;
                var along = 0.0;
                for (var i = 1; i < coordinates.Length; i++)
                {
                    var start = coordinates[i - 1];
                    var end = coordinates[i];
                    var segmentLength = start.Distance(end);
                    var fraction = segmentLength > 0
                                       ? ((point.X - start.X) * (end.X - start.X) + (point.Y - start.Y) * (end.Y - start.Y)) / (segmentLength * segmentLength)
                                       : 0.0;
                    fraction = Math.Max(0.0, Math.Min(1.0, fraction));
                    var projected = new Coordinate(start.X + fraction * (end.X - start.X), start.Y + fraction * (end.Y - start.Y));
                    var distance = projected.Distance(point);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearestBranch = branch;
                        nearestChainage = along + fraction * segmentLength;
                    }
                    along += segmentLength;
                }
                if (ReferenceEquals(nearestBranch, branch) && along > 0 && branch.Length > 0)
                {
                    nearestChainage *= branch.Length / along;
                }
            }
            if (nearestBranch == null || nearestDistance > tolerance)
            {
                return null;
            }
            return new NetworkLocation(nearestBranch, nearestChainage);
        }
    }
}
