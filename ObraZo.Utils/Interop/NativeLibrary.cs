using System;
using System.IO;
using System.Runtime.InteropServices;
using log4net;

namespace ObraZo.Utils.Interop
{
    /// <summary>
    /// Loads a native library shipped per platform (in the subfolder x64 or x86 of a folder), so
    /// that the DllImports of its name find it.
    /// </summary>
    public static class NativeLibrary
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NativeLibrary));

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string path);

        /// <summary>
        /// Loads <paramref name="dllName"/> from the platform subfolder of
        /// <paramref name="directory"/>, when it is there and the system is Windows; elsewhere the
        /// runtime finds the library itself (Mono maps library names in its config files).
        /// </summary>
        public static void LoadNativeDllForCurrentPlatform(string dllName, string directory)
        {
            var path = Path.Combine(Path.Combine(directory ?? "", Environment.Is64BitProcess ? "x64" : "x86"), dllName);
            if (!File.Exists(path))
            {
                log.DebugFormat("Native library {0} not found in {1}", dllName, directory);
                return;
            }
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            if (LoadLibrary(path) == IntPtr.Zero)
            {
                log.ErrorFormat("Native library {0} could not be loaded (error {1})", path, Marshal.GetLastWin32Error());
            }
        }
    }
}
