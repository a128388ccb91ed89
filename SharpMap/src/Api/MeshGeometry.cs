using System;
using System.Runtime.InteropServices;

namespace SharpMap.Api
{
    /// <summary>
    /// The sizes of a mesh as the grid engines take them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MeshGeometryDimensions
    {
        public int dim;
        public int numnode;
        public int numedge;
        public int numface;
        public int maxnumfacenodes;
        public int numlayer;
        public int layertype;
    }

    /// <summary>
    /// The arrays of a mesh as the grid engines take them: pointers to (pinned) arrays of node
    /// coordinates, edge nodes (two per edge), face nodes (maxnumfacenodes per face) and face
    /// centres.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MeshGeometry
    {
        public IntPtr edge_nodes;
        public IntPtr face_nodes;
        public IntPtr edge_faces;
        public IntPtr face_edges;
        public IntPtr face_links;
        public IntPtr nodex;
        public IntPtr nodey;
        public IntPtr nodez;
        public IntPtr edgex;
        public IntPtr edgey;
        public IntPtr facex;
        public IntPtr facey;
        public IntPtr layer_zs;
        public IntPtr interface_zs;
    }
}
