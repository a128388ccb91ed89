/*
 * Converts an unstructured grid into flat arrays and pins them, so native code can read them
 * through pointers. The grid constructor fills the arrays, and CreateMeshDimensions reports their
 * sizes. CreateMeshGeometry pins every array and returns their addresses. The pins are held in
 * handles until UnPinMemory or Dispose frees them, and the pointers should only be used while the
 * arrays are pinned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using NetTopologySuite.Extensions.Grids;

namespace SharpMap.Api
{
    /// <summary>
    /// The mesh of an unstructured grid in the flat arrays the grid engines take: node coordinates,
    /// edge nodes (two per edge), face nodes (<see cref="maxNumberOfFaceNodes"/> per face, padded
    /// with -999) and face centres. Node numbers are indices in the node arrays. The arrays are
    /// pinned while <see cref="CreateMeshGeometry"/> hands out pointers to them, until
    /// <see cref="UnPinMemory"/> or <see cref="Dispose"/>.
    /// </summary>
    public class DisposableMeshGeometry : IDisposable
    {
        /// <summary>
        /// Marks the unused slots in faceNodes.
        /// </summary>
        public const int FillValue = -999;

        public double[] xNodes;
        public double[] yNodes;
        public double[] zNodes;
        public int[] edgeNodes;
        public int[] faceNodes;
        public double[] faceX;
        public double[] faceY;
        public int numberOfEdges;
        public int numberOfFaces;
        public int maxNumberOfFaceNodes;

        /// <summary>
        /// Holds one handle per pinned array; it is empty when nothing is pinned.
        /// </summary>
        private readonly List<GCHandle> handles = new List<GCHandle>();

        public DisposableMeshGeometry()
        {
        }

        public DisposableMeshGeometry(UnstructuredGrid grid)
        {
            xNodes = grid.Vertices.Select(v => v.X).ToArray();
            yNodes = grid.Vertices.Select(v => v.Y).ToArray();
            // Missing heights (NaN) become 0.
            zNodes = grid.Vertices.Select(v => double.IsNaN(v.Z) ? 0.0 : v.Z).ToArray();

            numberOfEdges = grid.Edges.Count;
            // Two entries per edge, from-vertex then to-vertex: edge k uses edgeNodes[2k] and
            // edgeNodes[2k + 1].
            edgeNodes = grid.Edges.SelectMany(e => new[] { e.VertexFromIndex, e.VertexToIndex }).ToArray();

            numberOfFaces = grid.Cells.Count;
            // Each row is as wide as the largest cell. A grid without cells gives width 0 and an
            // empty array.
            maxNumberOfFaceNodes = numberOfFaces > 0 ? grid.Cells.Max(c => c.VertexIndices.Length) : 0;
            faceNodes = new int[numberOfFaces * maxNumberOfFaceNodes];
            for (var i = 0; i < numberOfFaces; i++)
            {
                var vertexIndices = grid.Cells[i].VertexIndices;
                for (var j = 0; j < maxNumberOfFaceNodes; j++)
                {
                    // Shorter cells are padded. Example: with a width of 4, the triangle 0, 1, 2
                    // becomes 0, 1, 2, -999.
                    faceNodes[i * maxNumberOfFaceNodes + j] = j < vertexIndices.Length ? vertexIndices[j] : FillValue;
                }
            }
            faceX = grid.Cells.Select(c => c.CenterX).ToArray();
            faceY = grid.Cells.Select(c => c.CenterY).ToArray();
        }

        public bool IsMemoryPinned
        {
            get { return handles.Count > 0; }
        }

        public MeshGeometryDimensions CreateMeshDimensions()
        {
            return new MeshGeometryDimensions
                       {
                           dim = 2,
                           numnode = xNodes != null ? xNodes.Length : 0,
                           numedge = numberOfEdges,
                           numface = numberOfFaces,
                           maxnumfacenodes = maxNumberOfFaceNodes,
                           numlayer = 0,
                           layertype = 1
                       };
        }

        /// <summary>
        /// Pins the arrays and gives pointers to them.
        /// </summary>
        public MeshGeometry CreateMeshGeometry()
        {
            // Frees earlier pins first, so repeated calls don't pile up handles. Pointers from an
            // earlier call are then no longer pinned.
            UnPinMemory();
            return new MeshGeometry
                       {
                           nodex = Pin(xNodes),
                           nodey = Pin(yNodes),
                           nodez = Pin(zNodes),
                           edge_nodes = Pin(edgeNodes),
                           face_nodes = Pin(faceNodes),
                           facex = Pin(faceX),
                           facey = Pin(faceY)
                       };
        }

        public void UnPinMemory()
        {
            foreach (var handle in handles)
            {
                // Each GCHandle has to be freed, or its array stays pinned.
                handle.Free();
            }
            handles.Clear();
        }

        public void Dispose()
        {
            UnPinMemory();
        }

        private IntPtr Pin(Array array)
        {
            if (array == null)
            {
                // A missing array gives a null pointer and adds no handle.
                return IntPtr.Zero;
            }
            var handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            handles.Add(handle);
            return handle.AddrOfPinnedObject();
        }
    }
}
