/*
 * Builds a Delaunay triangulation of a point list and keeps, for each point, the indices of and
 * distances to the points it shares an edge with. GetIdwInterpolatedValue then estimates a value
 * at one of those points by inverse distance weighting over the values of its direct neighbours,
 * skipping NaN and no-data values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Triangulate.QuadEdge;

namespace SharpMap.SpatialOperations
{
    public class NeighboursGraph
    {
        private class NeighbourInfo
        {
            public NeighbourInfo(int index, double distanceToNeighbour)
            {
                Distance = distanceToNeighbour;
                Index = index;
            }

            public int Index { get; set; }
            public double Distance { get; set; }
        }

        /// <summary>
        /// Keyed by the input coordinate itself, so lookups succeed only for a coordinate equal to
        /// one of the points given to the constructor.
        /// </summary>
        private readonly Dictionary<Coordinate, IList<NeighbourInfo>> neighbourInfos;

        public NeighboursGraph(IList<Coordinate> pts)
        {
            // for each vertex we have cross refs to all other connected edges
            neighbourInfos = new Dictionary<Coordinate, IList<NeighbourInfo>>();

            var builder = new DelaunayTriangulationBuilder();

            // assigin original indices to 3rd vertex coordinate
            builder.SetSites(pts.Select((p, i) => new Coordinate(p.X, p.Y, i)).ToList());

            var edges = builder.GetSubdivision().GetPrimaryEdges(false);

            foreach (QuadEdge edge in edges)
            {
                // Each edge endpoint carries its original list index in Z, so the edge maps back
                // to pts and is recorded under both endpoints.
                var orgIndex = (int) (edge.Orig.Z);
                var destIndex = (int) (edge.Dest.Z);
                AddEdgeForCoordinate(edge, orgIndex, pts[orgIndex]);
                AddEdgeForCoordinate(edge, destIndex, pts[destIndex]);
            }
        }

        private void AddEdgeForCoordinate(QuadEdge edge, int vertexIndex, Coordinate vertex)
        {
            IList<NeighbourInfo> edgeList;
            if (!neighbourInfos.TryGetValue(vertex, out edgeList))
            {
                edgeList = new List<NeighbourInfo>();
                neighbourInfos.Add(vertex, edgeList);
            }

            // Whichever endpoint is not this vertex is the neighbour; edge.Length is the planar
            // distance between the endpoints, unaffected by the index stored in Z.
            var adjacentIndex = (int) (edge.Orig.Z); // top vertex will have index == x
            if (adjacentIndex == vertexIndex)
            {
                adjacentIndex = (int) (edge.Dest.Z); // take the bottom vertex, since the top is another coordinate
            }

            edgeList.Add(new NeighbourInfo(adjacentIndex, edge.Length));
        }

        public double GetIdwInterpolatedValue(Coordinate x, IList<double> allPointValues, double powerParam, double noDataValue)
        {
            IList<NeighbourInfo> connectedEdges;
            // Unknown coordinates, and points whose neighbours all hold NaN or no-data, yield
            // noDataValue.
            if(!neighbourInfos.TryGetValue(x, out connectedEdges))
            {
                return noDataValue;
            }
            var distances = new List<double>();
            var values = new List<double>();
            // The point's own value is not used, only those of its triangulation neighbours.
            for (var j = 0; j < connectedEdges.Count; j++)
            {
                var edge = connectedEdges[j];
                var value = allPointValues[edge.Index];
                if (!Double.IsNaN(value) && value != noDataValue)
                {
                    values.Add(value);
                    distances.Add(edge.Distance);
                }
            }
            return InverseDistanceWeighting(values.ToArray(), distances.ToArray(), powerParam, noDataValue);
        }

        private static double InverseDistanceWeighting(double[] values, double[] distances, double powerParam, double noDataValue)
        {
            if (values.Length == 0) return noDataValue;

            if (distances.Length != values.Length)
            {
                throw new ArgumentException("Arrays should be same length");
            }

            var weights = new double[values.Length];
            for (var i = 0; i < values.Length; i++)
            {
                // Example with power 2: values 10 and 20 at distances 1 and 2 give weights 1 and
                // 0.25, sum 1.25, and a result of (10 + 5) / 1.25 = 12.
                weights[i] = 1/Math.Pow(distances[i], powerParam);
            }
            var weightSum = weights.Sum();
            return values.Select((t, i) => weights[i]*t/weightSum).Sum();
        }
    }
}
