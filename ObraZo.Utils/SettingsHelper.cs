using System;
using System.IO;
using System.Reflection;

namespace ObraZo.Utils
{
    /// <summary>
    /// Name and version of the running application and the folder where it keeps its per-user
    /// files (logs, plugin working folders).
    /// </summary>
    public static class SettingsHelper
    {
        private static string applicationName;
        private static string applicationVersion;

        /// <summary>
        /// Defaults to the product name of the program's exe.
        /// </summary>
        public static string ApplicationName
        {
            get { return applicationName ?? (applicationName = GetEntryAssemblyName()); }
            set { applicationName = value; }
        }

        /// <summary>
        /// Defaults to the version of the program's exe.
        /// </summary>
        public static string ApplicationVersion
        {
            get { return applicationVersion ?? (applicationVersion = GetEntryAssemblyVersion()); }
            set { applicationVersion = value; }
        }

        /// <summary>
        /// [local application data]/ApplicationName/ApplicationVersion, created when missing.
        /// </summary>
        public static string GetApplicationLocalUserSettingsDirectory()
        {
            var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var path = Path.Combine(Path.Combine(localApplicationData, ApplicationName), ApplicationVersion);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        private static string GetEntryAssemblyName()
        {
            var assembly = Assembly.GetEntryAssembly();
            return assembly != null ? assembly.GetName().Name : "ObraZo";
        }

        private static string GetEntryAssemblyVersion()
        {
            var assembly = Assembly.GetEntryAssembly();
            return assembly != null ? assembly.GetName().Version.ToString() : "1.0.0.0";
        }
    }
}
