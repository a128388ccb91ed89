/*
 * Declares P/Invoke entry points into the native ec_module library, which maps scattered sample
 * values onto mesh locations by triangulation or by averaging. Every argument is passed by
 * reference, so the native side receives pointers. The IntPtr arguments are themselves addresses
 * of arrays that the caller must keep pinned for the whole call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ObraZo.Utils.Interop;

namespace SharpMap.Api.ECModule
{
    public static class ECModuleDll
    {
        private const string ECModuleDllName = "ec_module.dll";

        static ECModuleDll()
        {
            // The static constructor runs before the first extern call in this class.
            // NativeLibrary therefore loads the library from this assembly's folder before
            // DllImport has to resolve it.
            var assemblyDirectory = Path.GetDirectoryName(typeof(ECModuleDll).Assembly.Location);
            NativeLibrary.LoadNativeDllForCurrentPlatform(ECModuleDllName, assemblyDirectory);
        }

        [DllImport(ECModuleDllName, EntryPoint = "triangulation", CallingConvention = CallingConvention.Cdecl)]
        public static extern int triangulation(
            [In] ref MeshGeometryDimensions meshtwoddim,
            [In] ref MeshGeometry meshtwod,
            [In] ref int startIndex,
            [In] ref IntPtr c_sampleX,
            [In] ref IntPtr c_sampleY,
            [In] ref IntPtr c_sampleValues,
            [In] ref int numSamples,
            [In, Out] ref IntPtr c_targetValues,
            [In] ref int locType,
            [In] ref int jsferic,
            [In] ref int jsferic3D); // keep name in sync with ec_module.h

        /// <summary>
        /// Shares the first ten parameters with triangulation and adds the averaging options before
        /// the projection flags. Callers treat a nonzero return as failure.
        /// </summary>
        [DllImport(ECModuleDllName, EntryPoint = "averaging", CallingConvention = CallingConvention.Cdecl)]
        public static extern int averaging(
            [In] ref MeshGeometryDimensions meshtwoddim,
            [In] ref MeshGeometry meshtwod,
            [In] ref int startIndex,
            [In] ref IntPtr c_sampleX,
            [In] ref IntPtr c_sampleY,
            [In] ref IntPtr c_sampleValues,
            [In] ref int numSamples,
            [In, Out] ref IntPtr c_targetValues,
            [In] ref int locType,
            [In] ref double Wu1Duni,
            [In] ref int method,
            [In] ref int minNumSamples,
            [In] ref double relativeSearchSize,
            [In] ref int jsferic,
            [In] ref int jasfer3D); // keep name in sync with ec_module.h

    }
}
