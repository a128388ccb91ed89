using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Finds the mappings (embedded *.hbm.xml resources) of the persistent assemblies of a plugin
    /// and picks the ones that fit the version of the plugin a project file was written with.
    /// </summary>
    public class MappingRetriever
    {
        private const string CurrentMappingExtension = ".hbm.xml";
        private static readonly Regex LegacyMappingName = new Regex(@"^(.*)\.hbm\.(\d+(\.\d+)+)\.xml$");

        /// <summary>
        /// The plugin that gives the mappings of an assembly named by several plugins: the first
        /// one that asked for them.
        /// </summary>
        private readonly IDictionary<Assembly, string> assemblyOwners = new Dictionary<Assembly, string>();

        /// <summary>
        /// The current and legacy mappings of the persistent assemblies of the plugin (assemblies
        /// that an earlier plugin gives are skipped, so each mapping is added once).
        /// </summary>
        public IEnumerable<MappingDocument> GetMappingDocuments(IPlugin plugin)
        {
            var documents = new List<MappingDocument>();
            var applicationPlugin = plugin as ApplicationPlugin;
            if (applicationPlugin == null)
            {
                return documents;
            }

            foreach (var assembly in applicationPlugin.GetPersistentAssemblies().Distinct())
            {
                string owner;
                if (assemblyOwners.TryGetValue(assembly, out owner) && owner != plugin.Name)
                {
                    continue;
                }
                assemblyOwners[assembly] = plugin.Name;

                foreach (var resourceName in assembly.GetManifestResourceNames().OrderBy(n => n))
                {
                    string rootName;
                    Version version = null;
                    if (resourceName.EndsWith(CurrentMappingExtension))
                    {
                        rootName = resourceName.Substring(0, resourceName.Length - CurrentMappingExtension.Length);
                    }
                    else
                    {
                        var match = LegacyMappingName.Match(resourceName);
                        if (!match.Success)
                        {
                            continue;
                        }
                        rootName = match.Groups[1].Value;
                        version = new Version(match.Groups[2].Value);
                    }

                    var xmlDocument = new XmlDocument();
                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                    {
                        xmlDocument.Load(stream);
                    }
                    documents.Add(new MappingDocument(xmlDocument, rootName, version));
                }
            }
            return documents;
        }

        /// <summary>
        /// The mappings for a file written with the given version of the plugin: for each class
        /// the oldest legacy mapping whose version is not older than it, else the current one.
        /// </summary>
        public MappingCollection GetMappingsForVersion(IPlugin plugin, Version version, IEnumerable<MappingDocument> mappingDocuments)
        {
            var documents = mappingDocuments.ToList();
            var legacyMappings = documents.Where(d => d.Version != null).ToList();

            ThrowIfLegacyMappingsAreSameOrNewerCurrentVersion(plugin, legacyMappings);
            ThrowOnUnsupportedMappings(plugin, legacyMappings);

            var mappings = new MappingCollection();
            foreach (var mapping in documents.Where(d => d.Version == null))
            {
                var legacyMapping = legacyMappings.Where(l => l.RootName == mapping.RootName && l.Version >= version)
                                                  .OrderBy(l => l.Version)
                                                  .FirstOrDefault();
                if (legacyMapping != null)
                {
                    mappings.Add(legacyMapping);
                    mappings.IsLegacy = true;
                }
                else
                {
                    mappings.Add(mapping);
                }
            }
            return mappings;
        }

        private static void ThrowIfLegacyMappingsAreSameOrNewerCurrentVersion(IPlugin plugin, IEnumerable<MappingDocument> legacyMappings)
        {
            var pluginVersion = new Version(plugin.FileFormatVersion);
            foreach (var mapping in legacyMappings.Where(m => m.Version >= pluginVersion))
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.MappingRetriever_ThrowIfLegacyMappingsAreSameOrNewerCurrentVersion_Legacy_mapping___0___has_a_version___1____which_is_same_or_newer_than_the_version_of_plugin__3_____2__,
                                                                  mapping.RootName, mapping.Version, plugin.FileFormatVersion, plugin.Name));
            }
        }

        /// <summary>
        /// Two legacy mappings of one class with one version: which one loads the file is unknown.
        /// </summary>
        private static void ThrowOnUnsupportedMappings(IPlugin plugin, IEnumerable<MappingDocument> legacyMappings)
        {
            var duplicates = legacyMappings.GroupBy(m => m.RootName + " " + m.Version).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (duplicates.Count > 0)
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.MappingRetriever_ThrowOnUnsupportedMappings__plugin___0____version__1___Project_cannot_be_loaded__The_following_mappings_were_saved_with_an_unsupported_version___2__,
                                                                  plugin.Name, plugin.FileFormatVersion, string.Join(", ", duplicates.ToArray())));
            }
        }
    }
}
