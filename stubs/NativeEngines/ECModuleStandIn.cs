// Stand-in for ec_module.dll (outside native engine, not available): its interpolation of samples
// onto mesh locations (triangulation, averaging) written in managed code behind the program's
// IECModuleApi; the Delaunay triangulation comes from the served NetTopologySuite package.
extern alias NTS;
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Api.ECModule;
using SharpMap.SpatialOperations;
using NtsGeometries = NTS::NetTopologySuite.Geometries;
using NtsTriangulate = NTS::NetTopologySuite.Triangulate;

namespace NativeEngines
{
    /// <summary>
    /// Interpolates samples onto the cell centres, vertices or edge centres of a mesh. Locations
    /// without a result get -999.
    /// </summary>
    public class ECModuleStandIn : IECModuleApi
    {
        public const double MissingValue = -999.0;

        /// <summary>
        /// Linear interpolation in the Delaunay triangles of the samples (duplicate sample points
        /// take the mean of their values); locations outside all triangles are missing.
        /// </summary>
        public double[] Triangulation(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType,
                                      ProjectionType projectionType = ProjectionType.Cartesian)
        {
            var targets = GetLocations(mesh, meshLocationType);
            var result = Enumerable.Repeat(MissingValue, targets.Count).ToArray();

            var values = samples.GroupBy(s => Tuple.Create(s.X, s.Y)).ToDictionary(g => g.Key, g => g.Average(s => s.Value));
            if (values.Count < 3)
            {
                return result;
            }

            var builder = new NtsTriangulate.DelaunayTriangulationBuilder();
            builder.SetSites(values.Keys.Select(k => new NtsGeometries.Coordinate(k.Item1, k.Item2)).ToList());
            var triangles = builder.GetTriangles(new NtsGeometries.GeometryFactory());

            var index = new BucketIndex<double[]>(targets.Select(t => new[] { t.X, t.Y }).ToList(), p => p[0], p => p[1]);
            for (var t = 0; t < triangles.NumGeometries; t++)
            {
                var ring = triangles.GetGeometryN(t).Coordinates;
                var corners = new[] { ring[0], ring[1], ring[2] };
                var cornerValues = corners.Select(c => values[Tuple.Create(c.X, c.Y)]).ToArray();
                double minX = corners.Min(c => c.X), maxX = corners.Max(c => c.X);
                double minY = corners.Min(c => c.Y), maxY = corners.Max(c => c.Y);
                foreach (var i in index.Query(minX, maxX, minY, maxY))
                {
                    if (result[i] != MissingValue)
                    {
                        continue;
                    }
                    double value;
                    if (TryInterpolate(corners, cornerValues, targets[i].X, targets[i].Y, out value))
                    {
                        result[i] = value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Combines the samples in the search area of each location: the cell enlarged by
        /// <paramref name="relativeSearchSize"/> around its centre, or for a vertex or edge the
        /// circle of <paramref name="relativeSearchSize"/> times half its edge length (mean edge
        /// length at a vertex). Fewer than <paramref name="minimumNumberOfSamples"/> samples give a
        /// missing value.
        /// </summary>
        public double[] Averaging(IList<IPointValue> samples, DisposableMeshGeometry mesh, MeshLocationType meshLocationType,
                                  GridCellAveragingMethod gridCellAveragingMethod, int minimumNumberOfSamples, double relativeSearchSize,
                                  ProjectionType projectionType = ProjectionType.Cartesian)
        {
            var targets = GetLocations(mesh, meshLocationType);
            var result = new double[targets.Count];
            var index = new BucketIndex<IPointValue>(samples, s => s.X, s => s.Y);
            var spherical = projectionType == ProjectionType.Degree;
            var halfSizes = meshLocationType == MeshLocationType.CellCentres ? null : GetHalfSizes(mesh, meshLocationType, spherical);

            for (var i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                List<IPointValue> found;
                if (meshLocationType == MeshLocationType.CellCentres)
                {
                    var polygon = GetCellPolygon(mesh, i).Select(c => new Location(target.X + relativeSearchSize * (c.X - target.X),
                                                                                   target.Y + relativeSearchSize * (c.Y - target.Y))).ToList();
                    found = index.Query(polygon.Min(c => c.X), polygon.Max(c => c.X), polygon.Min(c => c.Y), polygon.Max(c => c.Y))
                                 .Select(s => samples[s]).Where(s => Inside(polygon, s.X, s.Y)).ToList();
                }
                else
                {
                    var radius = relativeSearchSize * halfSizes[i];
                    var degreesX = spherical ? radius / Math.Max(1e-12, Math.Cos(target.Y * Math.PI / 180)) : radius;
                    found = index.Query(target.X - degreesX, target.X + degreesX, target.Y - radius, target.Y + radius)
                                 .Select(s => samples[s]).Where(s => Distance(target, s.X, s.Y, spherical) <= radius).ToList();
                }

                result[i] = found.Count >= Math.Max(1, minimumNumberOfSamples)
                                ? Combine(found, target, gridCellAveragingMethod, spherical)
                                : MissingValue;
            }
            return result;
        }

        private static double Combine(IList<IPointValue> found, Location target, GridCellAveragingMethod method, bool spherical)
        {
            switch (method)
            {
                case GridCellAveragingMethod.SimpleAveraging:
                    return found.Average(s => s.Value);
                case GridCellAveragingMethod.ClosestPoint:
                    return found.OrderBy(s => Distance(target, s.X, s.Y, spherical)).First().Value;
                case GridCellAveragingMethod.MaximumValue:
                    return found.Max(s => s.Value);
                case GridCellAveragingMethod.MinimumValue:
                    return found.Min(s => s.Value);
                case GridCellAveragingMethod.InverseWeightedDistance:
                    var onTarget = found.FirstOrDefault(s => Distance(target, s.X, s.Y, spherical) == 0);
                    if (onTarget != null)
                    {
                        return onTarget.Value;
                    }
                    var weights = found.Select(s => 1.0 / Distance(target, s.X, s.Y, spherical)).ToList();
                    return found.Select((s, k) => s.Value * weights[k]).Sum() / weights.Sum();
                case GridCellAveragingMethod.MinimumAbsoluteValue:
                    return found.OrderBy(s => Math.Abs(s.Value)).First().Value;
                default:
                    throw new ArgumentOutOfRangeException("method", method, null);
            }
        }

        private static bool TryInterpolate(NtsGeometries.Coordinate[] c, double[] v, double x, double y, out double value)
        {
            var denominator = (c[1].Y - c[2].Y) * (c[0].X - c[2].X) + (c[2].X - c[1].X) * (c[0].Y - c[2].Y);
            value = MissingValue;
            if (denominator == 0)
            {
                return false;
            }
            var l1 = ((c[1].Y - c[2].Y) * (x - c[2].X) + (c[2].X - c[1].X) * (y - c[2].Y)) / denominator;
            var l2 = ((c[2].Y - c[0].Y) * (x - c[2].X) + (c[0].X - c[2].X) * (y - c[2].Y)) / denominator;
            var l3 = 1 - l1 - l2;
            const double tolerance = -1e-10;
            if (l1 < tolerance || l2 < tolerance || l3 < tolerance)
            {
                return false;
            }
            value = l1 * v[0] + l2 * v[1] + l3 * v[2];
            return true;
        }

        private static List<Location> GetLocations(DisposableMeshGeometry mesh, MeshLocationType type)
        {
            switch (type)
            {
                case MeshLocationType.CellCentres:
                    return Enumerable.Range(0, mesh.numberOfFaces).Select(i => new Location(mesh.faceX[i], mesh.faceY[i])).ToList();
                case MeshLocationType.Vertices:
                    return mesh.xNodes.Select((x, i) => new Location(x, mesh.yNodes[i])).ToList();
                case MeshLocationType.Edges:
                    return Enumerable.Range(0, mesh.numberOfEdges).Select(e =>
                        {
                            int from = mesh.edgeNodes[2 * e], to = mesh.edgeNodes[2 * e + 1];
                            return new Location((mesh.xNodes[from] + mesh.xNodes[to]) / 2, (mesh.yNodes[from] + mesh.yNodes[to]) / 2);
                        }).ToList();
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        private static List<Location> GetCellPolygon(DisposableMeshGeometry mesh, int face)
        {
            var corners = new List<Location>();
            for (var j = 0; j < mesh.maxNumberOfFaceNodes; j++)
            {
                var node = mesh.faceNodes[face * mesh.maxNumberOfFaceNodes + j];
                if (node != DisposableMeshGeometry.FillValue)
                {
                    corners.Add(new Location(mesh.xNodes[node], mesh.yNodes[node]));
                }
            }
            return corners;
        }

        /// <summary>
        /// Half the length of each edge, or half the mean length of the edges at each vertex.
        /// </summary>
        private static double[] GetHalfSizes(DisposableMeshGeometry mesh, MeshLocationType type, bool spherical)
        {
            var edgeLengths = Enumerable.Range(0, mesh.numberOfEdges).Select(e =>
                {
                    int from = mesh.edgeNodes[2 * e], to = mesh.edgeNodes[2 * e + 1];
                    return Distance(new Location(mesh.xNodes[from], mesh.yNodes[from]), mesh.xNodes[to], mesh.yNodes[to], spherical);
                }).ToArray();
            if (type == MeshLocationType.Edges)
            {
                return edgeLengths.Select(l => l / 2).ToArray();
            }
            var sums = new double[mesh.xNodes.Length];
            var counts = new int[mesh.xNodes.Length];
            for (var e = 0; e < mesh.numberOfEdges; e++)
            {
                foreach (var node in new[] { mesh.edgeNodes[2 * e], mesh.edgeNodes[2 * e + 1] })
                {
                    sums[node] += edgeLengths[e];
                    counts[node]++;
                }
            }
            return sums.Select((sum, n) => counts[n] > 0 ? sum / counts[n] / 2 : 0.0).ToArray();
        }

        private static bool Inside(IList<Location> polygon, double x, double y)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                if ((polygon[i].Y > y) != (polygon[j].Y > y) &&
                    x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Straight distance, or with longitude differences shortened by the cosine of the latitude
        /// (degrees) for a spherical system.
        /// </summary>
        private static double Distance(Location a, double x, double y, bool spherical)
        {
            var dx = x - a.X;
            if (spherical)
            {
                dx *= Math.Cos((y + a.Y) / 2 * Math.PI / 180);
            }
            var dy = y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private class Location
        {
            public Location(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; private set; }

            public double Y { get; private set; }
        }

        /// <summary>
        /// Items in square buckets over their extent, for finding the items in a box.
        /// </summary>
        private class BucketIndex<T>
        {
            private readonly Dictionary<long, List<int>> buckets = new Dictionary<long, List<int>>();
            private readonly double minX;
            private readonly double minY;
            private readonly double size;
            private readonly long maxColumn;
            private readonly long maxRow;

            public BucketIndex(IList<T> items, Func<T, double> getX, Func<T, double> getY)
            {
                if (items.Count == 0)
                {
                    size = 1;
                    return;
                }
                minX = items.Min(getX);
                minY = items.Min(getY);
                var extent = Math.Max(items.Max(getX) - minX, items.Max(getY) - minY);
                size = extent > 0 ? extent / Math.Max(1, Math.Sqrt(items.Count)) : 1;
                maxColumn = Column(items.Max(getX));
                maxRow = Row(items.Max(getY));
                for (var i = 0; i < items.Count; i++)
                {
                    var key = Key(Column(getX(items[i])), Row(getY(items[i])));
                    List<int> bucket;
                    if (!buckets.TryGetValue(key, out bucket))
                    {
                        buckets[key] = bucket = new List<int>();
                    }
                    bucket.Add(i);
                }
            }

            /// <summary>
            /// The indices of the items in the buckets the box touches (a superset of the items
            /// in the box).
            /// </summary>
            public IEnumerable<int> Query(double fromX, double toX, double fromY, double toY)
            {
                for (var column = Math.Max(0, Column(fromX)); column <= Math.Min(maxColumn, Column(toX)); column++)
                {
                    for (var row = Math.Max(0, Row(fromY)); row <= Math.Min(maxRow, Row(toY)); row++)
                    {
                        List<int> bucket;
                        if (buckets.TryGetValue(Key(column, row), out bucket))
                        {
                            foreach (var i in bucket)
                            {
                                yield return i;
                            }
                        }
                    }
                }
            }

            private long Column(double x)
            {
                return (long) Math.Floor((x - minX) / size);
            }

            private long Row(double y)
            {
                return (long) Math.Floor((y - minY) / size);
            }

            private static long Key(long column, long row)
            {
                return (row << 32) ^ (column & 0xffffffffL);
            }
        }
    }
}
