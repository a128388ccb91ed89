/*
 * Declares P/Invoke entry points into the native gridgeom library. One derives cells from a mesh
 * into output structs, and the other is the destructor for such output. The static constructor
 * loads the library from this assembly's folder before the first extern call.
 */
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ObraZo.Utils.Interop;

namespace SharpMap.Api.GridGeom
{
    public static class GridGeomDll
    {
        private const string GridGeomDllName = "gridgeom.dll";

        static GridGeomDll()
        {
            var assemblyDirectory = Path.GetDirectoryName(typeof(GridGeomDll).Assembly.Location);
            NativeLibrary.LoadNativeDllForCurrentPlatform(GridGeomDllName, assemblyDirectory);
        }

        [DllImport(GridGeomDllName, EntryPoint = "ggeo_find_cells", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ggeo_find_cells_dll([In] ref MeshGeometryDimensions meshDimIn
            , [In] ref MeshGeometry meshIn
            , [In, Out] ref MeshGeometryDimensions meshDimOut
            , [In, Out] ref MeshGeometry meshOut
            , [In] ref int startIndex);

        /// <summary>
        /// LocalGridGeomApi calls this only after copying the output arrays into managed memory.
        /// </summary>
        [DllImport(GridGeomDllName, EntryPoint = "ggeo_meshgeom_destructor", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ggeo_meshgeom_destructor_dll([In, Out] ref MeshGeometryDimensions meshDimIn
            , [In, Out] ref MeshGeometry meshIn);
    }
}
