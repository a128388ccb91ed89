/*
 * Loads plugin objects through Mono.Addins on first use. GetPlugins first calls Initialize, which
 * sets up the add-in engine once per process under a lock: it points the engine at the program's
 * folder and at a registry folder under the temporary folder, then updates that registry. The
 * plugins are then filtered by name and checked for duplicate names before they are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DalreNix.Core.Properties;
using ObraZo.Shell.Core;
using log4net;
using Mono.Addins;

namespace DalreNix.Core
{
    /// <summary>
    /// Finds the plugins in the program's folder through Mono.Addins ([Extension(typeof(IPlugin))]).
    /// The add-in registry is kept in the temporary folder, one per program folder.
    /// </summary>
    public static class PluginManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PluginManager));

        private static readonly object initializeLock = new object();

        /// <summary>
        /// The folder scanned for plugins: the folder holding this assembly.
        /// </summary>
        public static string PluginsDirectory
        {
            get
            {
                var codeBase = new Uri(typeof(PluginManager).Assembly.CodeBase);
                return Path.GetDirectoryName(Path.GetFullPath(Uri.UnescapeDataString(codeBase.AbsolutePath)));
            }
        }

        /// <summary>
        /// New instances of all plugins found whose name matches the filter expression; throws when
        /// two of them share a name.
        /// </summary>
        public static IList<IPlugin> GetPlugins(string filterExpression)
        {
            Initialize();

            // Regex.IsMatch is not anchored, so the filter may match anywhere in a plugin's name
            // ("Gui" matches "DalreNix.Gui.Tools"); a null or empty filter keeps every plugin.
            var plugins = AddinManager.GetExtensionObjects<IPlugin>(false)
                                      .Where(p => string.IsNullOrEmpty(filterExpression) || Regex.IsMatch(p.Name, filterExpression))
                                      .ToList();

            ThrowOnNonUniquePluginNames(plugins);

            return plugins;
        }

        public static void ThrowOnNonUniquePluginNames(IEnumerable<IPlugin> plugins)
        {
            var duplicates = plugins.GroupBy(p => p.Name).Where(g => g.Count() > 1).ToList();
            if (duplicates.Count == 0)
            {
                return;
            }

            var names = string.Join(", ", duplicates.Select(g => g.Key).ToArray());
            // Each shared name is listed once, and the type of every plugin that shares it is
            // listed; for two plugins named "A" of types X and Y, names is "A" and types is "X,
            // Y".
            var types = string.Join(", ", duplicates.SelectMany(g => g).Select(p => p.GetType().FullName).ToArray());
            throw new InvalidOperationException(string.Format(Resources.PluginManager_ThrowOnNonUniquePluginNames_Multiple_plugins_with_the_same_name_s___0__1_, names, types));
        }

        private static void Initialize()
        {
            lock (initializeLock)
            {
                // This is checked inside the lock, so a second caller waits for the first to
                // finish and then returns here.
                if (AddinManager.IsInitialized)
                {
                    return;
                }

                var pluginsDirectory = PluginsDirectory;
                var registryDirectory = Path.Combine(Path.Combine(Path.GetTempPath(), "DalreNix-addins"),
                                                     ((uint) pluginsDirectory.GetHashCode()).ToString("x8"));
                log.DebugFormat("Plugin registry: {0}, plugins folder: {1}", registryDirectory, pluginsDirectory);

                AddinManager.AddinEngine.Initialize(registryDirectory, pluginsDirectory, null, pluginsDirectory);
                // Registry is reached through the engine set up on the line above, so that setup
                // comes first; Update then refreshes the registry from the plugins folder, so that
                // GetExtensionObjects can find the plugins.
                AddinManager.Registry.RegisterExtension(new ForceLocalAddinFileSystemExtension());
                AddinManager.Registry.Update(new MonoAddinsConsoleLogger());
            }
        }
    }
}
