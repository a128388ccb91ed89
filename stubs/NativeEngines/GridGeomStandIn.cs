// Stand-in for gridgeom.dll (outside native engine, not available): its cell finding
// (ggeo_find_cells) written in managed code behind the program's IGridGeomApi.
using System;
using System.Collections.Generic;
using System.Linq;
using SharpMap.Api;
using SharpMap.Api.GridGeom;

namespace NativeEngines
{
    /// <summary>
    /// Finds the cells of a mesh: the faces of the plane graph of its nodes and edges that are
    /// enclosed counterclockwise by 3 to <see cref="MaximumFaceNodes"/> edges (the outer border
    /// and larger holes are not cells). Face nodes are written 1-based, as net files store them,
    /// padded with -999; the face centre is the mean of its corners.
    /// </summary>
    public class GridGeomStandIn : IGridGeomApi
    {
        public const int MaximumFaceNodes = 6;

        public DisposableMeshGeometry CreateCells(DisposableMeshGeometry mesh)
        {
            var faces = FindFaces(mesh.xNodes, mesh.yNodes, mesh.edgeNodes, mesh.numberOfEdges);
            var maxFaceNodes = faces.Count > 0 ? faces.Max(f => f.Count) : 0;

            var faceNodes = new int[faces.Count * maxFaceNodes];
            var faceX = new double[faces.Count];
            var faceY = new double[faces.Count];
            for (var i = 0; i < faces.Count; i++)
            {
                for (var j = 0; j < maxFaceNodes; j++)
                {
                    faceNodes[i * maxFaceNodes + j] = j < faces[i].Count ? faces[i][j] + 1 : DisposableMeshGeometry.FillValue;
                }
                faceX[i] = faces[i].Average(n => mesh.xNodes[n]);
                faceY[i] = faces[i].Average(n => mesh.yNodes[n]);
            }

            if (mesh.IsMemoryPinned)
            {
                mesh.UnPinMemory();
            }
            mesh.faceNodes = faceNodes;
            mesh.faceX = faceX;
            mesh.faceY = faceY;
            mesh.numberOfFaces = faces.Count;
            mesh.maxNumberOfFaceNodes = maxFaceNodes;
            return mesh;
        }

        /// <summary>
        /// Walks every edge in both directions, at each node turning into the next edge clockwise;
        /// each walk closes a face. Faces walked counterclockwise (positive area) with distinct
        /// nodes are kept, in the order they are found.
        /// </summary>
        private static List<List<int>> FindFaces(double[] x, double[] y, int[] edgeNodes, int numberOfEdges)
        {
            var neighbours = new Dictionary<int, List<int>>();
            for (var e = 0; e < numberOfEdges; e++)
            {
                int from = edgeNodes[2 * e], to = edgeNodes[2 * e + 1];
                if (from == to || from < 0 || to < 0)
                {
                    continue;
                }
                AddNeighbour(neighbours, from, to);
                AddNeighbour(neighbours, to, from);
            }
            foreach (var node in neighbours.Keys.ToList())
            {
                var n = node;
                neighbours[node] = neighbours[node].OrderBy(m => Math.Atan2(y[m] - y[n], x[m] - x[n])).ToList();
            }

            var visited = new HashSet<long>();
            var faces = new List<List<int>>();
            for (var e = 0; e < numberOfEdges; e++)
            {
                foreach (var start in new[] { Tuple.Create(edgeNodes[2 * e], edgeNodes[2 * e + 1]), Tuple.Create(edgeNodes[2 * e + 1], edgeNodes[2 * e]) })
                {
                    if (start.Item1 == start.Item2 || !neighbours.ContainsKey(start.Item1) || visited.Contains(Key(start.Item1, start.Item2)))
                    {
                        continue;
                    }
                    var face = Walk(start.Item1, start.Item2, neighbours, visited, numberOfEdges);
                    if (face.Count >= 3 && face.Count <= MaximumFaceNodes && face.Distinct().Count() == face.Count && SignedArea(face, x, y) > 0)
                    {
                        faces.Add(face);
                    }
                }
            }
            return faces;
        }

        private static List<int> Walk(int from, int to, Dictionary<int, List<int>> neighbours, HashSet<long> visited, int numberOfEdges)
        {
            var face = new List<int>();
            int u = from, v = to;
            for (var step = 0; step <= 2 * numberOfEdges; step++)
            {
                if (!visited.Add(Key(u, v)))
                {
                    break;
                }
                face.Add(u);
                var around = neighbours[v];
                var index = around.IndexOf(u);
                var w = around[(index - 1 + around.Count) % around.Count];
                u = v;
                v = w;
            }
            return face;
        }

        private static double SignedArea(IList<int> face, double[] x, double[] y)
        {
            var sum = 0.0;
            for (var i = 0; i < face.Count; i++)
            {
                int a = face[i], b = face[(i + 1) % face.Count];
                sum += x[a] * y[b] - x[b] * y[a];
            }
            return sum / 2;
        }

        private static void AddNeighbour(Dictionary<int, List<int>> neighbours, int node, int neighbour)
        {
            List<int> list;
            if (!neighbours.TryGetValue(node, out list))
            {
                neighbours[node] = list = new List<int>();
            }
            if (!list.Contains(neighbour))
            {
                list.Add(neighbour);
            }
        }

        private static long Key(int from, int to)
        {
            return ((long) from << 32) | (uint) to;
        }
    }
}
