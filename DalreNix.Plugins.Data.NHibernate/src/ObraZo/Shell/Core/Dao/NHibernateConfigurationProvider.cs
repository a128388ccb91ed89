using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events;
using DalreNix.Plugins.Data.NHibernate.UserTypes;
using log4net;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Event;
using NHibernate.Mapping;
using NHibernate.Tool.hbm2ddl;
using NHibernate.Type;
using NHibernate.Util;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.IO;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.Data.NHibernate;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Contains NHibernate configuration and session factory.
    /// </summary>
    public class NHibernateConfigurationProvider : INHibernateConfigurationProvider
    {
        public const string DbSchemaHashKey = "db_schema_hash";
        private const string OldClassNameAttribute = "oldClassName";
        private static readonly ILog log = LogManager.GetLogger(typeof (NHibernateConfigurationProvider));
        private readonly ICollection<IPlugin> plugins = new List<IPlugin>();
        private readonly IDictionary<string, string> properties;

        static NHibernateConfigurationProvider()
        {
            NHibernatePostSharpFieldCompatiblity.MakeCompatible();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NHibernateConfigurationProvider"/> class. 
        /// </summary>
        public NHibernateConfigurationProvider()
            : this(NHibernateSqlLiteConfigurationProperties.GetConfigurationProperties())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NHibernateConfigurationProvider"/> class. 
        /// </summary>
        /// <param name="mappingRetriever">MappingRetriever to use when resolving hbm-files.</param>
        public NHibernateConfigurationProvider(MappingRetriever mappingRetriever)
            : this(mappingRetriever, NHibernateSqlLiteConfigurationProperties.GetConfigurationProperties())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NHibernateConfigurationProvider"/> class. 
        /// </summary>
        /// <param name="properties">NHibernate properties.</param>
        public NHibernateConfigurationProvider(IDictionary<string, string> properties)
            : this(new MappingRetriever(), properties)
        {
        }

        /// <summary>
        /// Gets or sets the version manager.
        /// </summary>
        /// <value>The version manager.</value>
        public SqlPluginVersionManager VersionManager { get; set; }

        public MappingRetriever MappingRetriever { get; set; }
        public IEnumerable<IPlugin> Plugins 
        {
            get
            {
                return plugins;
            }
        }

        readonly IList<IDataAccessListener> dataAccessListeners = new List<IDataAccessListener>();
        private readonly IList<XmlDocument> mappingDocuments = new List<XmlDocument>();

        public NHibernateConfigurationProvider(MappingRetriever mappingRetriever, IDictionary<string, string> properties)
        {
            // NHibernate 3 logging gives problems
            LoggerProvider.SetLoggersFactory(new NoLoggingLoggerFactory());
            MappingRetriever = mappingRetriever;
            this.properties = properties;
            VersionManager = new SqlPluginVersionManager();
        }

        public void AddPlugin(IPlugin plugin)
        {
            if (!plugins.Any(p=>p.Name == plugin.Name))
            {
                plugins.Add(plugin);    
            }
        }

        /// <summary>
        /// Add nhibernate hbm xml document. This allows to integrate existing nhibernate
        /// mappings inside dalrenix.
        /// </summary>
        /// <param name="mappingDocument"></param>
        public void AddMappingDocument(XmlDocument mappingDocument)
        {
            mappingDocuments.Add(mappingDocument);
        }

        /// <summary>
        /// Add datapersistor to configurations that are created afterwards.
        /// </summary>
        /// <param name="listener"></param>
        public void AddDataAccessListener(IDataAccessListener listener)
        {
            if(!dataAccessListeners.Contains(listener))
                dataAccessListeners.Add(listener);
        }

        public ConfigurationInfo GetConfigurationFor(string path, bool newFile)
        {
            return CreateNewConfiguration(path, newFile);
        }

        public bool IsLegacProject(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            Configuration cfg = new Configuration
            {
                Properties = properties
            };

            var persistedVersions = GetPersistedPluginVersions(path);
            // The stored schema hash is kept as its major part only, so IsSchemaUpgradeRequired
            // can compare it with the computed hash; plugin versions keep their full text.
            var persistedPluginVersions = persistedVersions.ToDictionary(kv => kv.Key, kv => ((kv.Key == DbSchemaHashKey) ? kv.Value.Major.ToString() : "" + kv.Value));
            // Mappings are only added to a throwaway configuration here; the result is true when
            // any plugin needed legacy mappings for the persisted versions.
            return AddMappingsTo(cfg, persistedPluginVersions, false);
        }

        /// <summary>
        /// Creates a configuration based on the given models and the given connection
        /// data.
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <param name="path"></param>
        /// <param name="newFile"></param>
        private ConfigurationInfo CreateNewConfiguration(string path, bool newFile)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            Configuration cfg = new Configuration
                                    {
                                        Properties = properties
                                    };
            // Replication goes through a custom listener for every configuration built here.
            cfg.EventListeners.ReplicateEventListeners = new IReplicateEventListener[] { new CustomReplicateEventListener() };

            // Load the proper hbm file to use
            var persistedVersions = GetPersistedPluginVersions(path);
            var persistedPluginVersions = persistedVersions.ToDictionary(kv => kv.Key, kv => ((kv.Key == DbSchemaHashKey) ? kv.Value.Major.ToString() : "" + kv.Value));
            // Passing newFile makes plugins missing from the file use their current format version
            // instead of the oldest one.
            var hasLegacyMappings = AddMappingsTo(cfg, persistedPluginVersions, newFile);
            
            // Entities whose mapping says so are kept (whole or some of their fields) in the project's object state.
            ObjectState.AddEntities(cfg.ClassMappings.Where(m => m.MetaAttributes != null && m.MetaAttributes.ContainsKey(ObjectState.MetaAttribute))
                                       .Select(m => new KeyValuePair<string, string>(m.EntityName, m.MetaAttributes[ObjectState.MetaAttribute].Value)));

            // Map the type aliases found in the hbm files and collect
            // the types of the persistent classes.
            IDictionary<string, string> typeAliases = GetTypeAliases(cfg);

            // Both any-type mappings below depend on the class mappings and aliases gathered
            // above, so they must run after all hbm documents are added.
            var persistentClasses = cfg.ClassMappings.Select(m => m.MappedClass);

            AddAnyTypeMappingsTo(cfg, typeAliases, typeof(DataItem), persistentClasses);

            // Only classes whose mapping carries the anyType meta attribute with this exact value
            // become meta values of the IValueConverter any mapping.
            var valueConverters = cfg.ClassMappings.Where(m => m.MetaAttributes.ContainsKey("anyType") && 
                                                                m.MetaAttributes["anyType"].Value == "IValueConverter.OriginalValue").Select(m => m.MappedClass);

            AddAnyTypeMappingsTo(cfg, typeAliases, typeof (IValueConverter), valueConverters);

            // Listeners are attached after the aliases are known because the type listener
            // resolves old class names through them.
            AddDataAccessListenersTo(cfg, typeAliases);

            SetConnectionString(cfg, path);

            stopwatch.Stop();
            log.InfoFormat(Properties.Resources.NHibernateConfigurationProvider_CreateNewConfiguration_Creation_of_configuration_took__0__ms, stopwatch.ElapsedMilliseconds);

            // The hash is taken from the finished configuration, including listeners and
            // connection string, so any mapping change yields a new hash.
            var configurationHash = CalculateSchemaHash(cfg);
            var upgradeRequired = IsSchemaUpgradeRequired(persistedPluginVersions, configurationHash);
            return new ConfigurationInfo(cfg, hasLegacyMappings, upgradeRequired, configurationHash);
        }

        /// <summary>
        /// Checks whether an schema upgrade is required. 
        /// </summary>
        /// <param name="persistedPluginVersions">
        /// Dictionary with plugin-name as key and a version string as value. 
        /// An upgrade is required if the dictionary does not contain the DbSchemaHashKey.
        /// </param>
        /// <param name="configurationHash">The calculated hashcode of the current schema.</param>
        /// <returns>True if the schema needs to be upgraded, false otherwise.</returns>
        private bool IsSchemaUpgradeRequired(IDictionary<string,string> persistedPluginVersions, int configurationHash)
        {
            if (persistedPluginVersions.ContainsKey(DbSchemaHashKey))
            {
                // Only the text after the last dot is parsed; a value that does not parse as an
                // int throws here.
                var persistedHash = persistedPluginVersions[DbSchemaHashKey].Split('.').Last();
                if (configurationHash == int.Parse(persistedHash))
                {
                    return false;
                }
            }

            // A file without a stored hash, including a new or missing file, always counts as
            // needing an upgrade.
            return true;
        }

        private IDictionary<string, Version> GetPersistedPluginVersions(string path)
        {
            IDictionary<string, Version> persistedVersions = new Dictionary<string, Version>();
            // For a path that does not exist the result is empty, so every plugin falls back in
            // RetrieveVersion.
            if (File.Exists(path))
            {
                persistedVersions = VersionManager.LoadPluginVersions(path);
            }
            
            return persistedVersions;
        }

        private bool AddMappingsTo(Configuration cfg, IDictionary<string, string> persistedVersions, bool newFile)
        {
            var sb = new StringBuilder();
            bool legacyMappingFound = false;

            // The resolver is attached only while mapping documents load, so types in already
            // loaded plugin assemblies can be found by simple name; the finally block always
            // removes it.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainAssemblyResolve;

            try
            {
                sb.AppendLine(Properties.Resources.NHibernateConfigurationProvider_AddMappingsTo_Mapping_retrieval_info_);
                // add internal mappings
                foreach (var plugin in plugins)
                {
                    var version = RetrieveVersion(persistedVersions, newFile, plugin);
                    var mappings = MappingRetriever.GetMappingsForVersion(plugin, version, MappingRetriever.GetMappingDocuments(plugin));

                    sb.AppendFormat(Properties.Resources.NHibernateConfigurationProvider_AddMappingsTo_,
                        plugin.Name,
                        plugin.FileFormatVersion,
                        mappings.IsLegacy ? 
                                            string.Format("persisted version: {0}, backward compatibilty was required", version) : 
                                            "no backward compatibilty required");

                    foreach (var mapping in mappings)
                    {
                        cfg.AddDocument(mapping.XmlDocument);
                        sb.AppendFormat("\t{0}: {1}\r\n",
                            mapping.RootName,
                            mapping.Version == null ? string.Format("latest") : string.Format("legacy! ==> {0}", mapping.Version));
                    }

                    // One legacy plugin is enough to mark the whole configuration as legacy.
                    legacyMappingFound |= mappings.IsLegacy;
                }

                // Externally added hbm documents are added after all plugin mappings and never
                // count as legacy.
                foreach (var mapping in mappingDocuments)
                {
                    cfg.AddDocument(mapping);
                }

                // The retrieval report is only logged when some legacy mapping was used.
                if (legacyMappingFound)
                {
                    var legacyMappingReport = string.Format(Properties.Resources.NHibernateConfigurationProvider_AddMappingsTo__0__custom_mappings_were_added_, 
                                                                mappingDocuments.Count) + "\r\n";
                    sb.AppendFormat(legacyMappingReport);
                    log.Debug(sb.ToString());
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomainAssemblyResolve;
            }

            return legacyMappingFound;
        }

        private void AddDataAccessListenersTo(Configuration configuration, IDictionary<string, string> aliases)
        {
            var sqlPersistentObjectListenerAdapter  = new PersistentEventListenerAdapter(new List<IDataAccessListener>());
            // Each configuration gets its own clones of the registered listeners, so every
            // registered listener must implement ICloneable or this cast throws.
            sqlPersistentObjectListenerAdapter.DataAccessListeners.AddRange(dataAccessListeners.Select(d=>(IDataAccessListener)((ICloneable)d).Clone()));

            // The type listener is added last, after the cloned listeners.
            var typeDataAccessListener = new TypeUserTypeDataAccessListener(aliases);
            sqlPersistentObjectListenerAdapter.DataAccessListeners.Add(typeDataAccessListener);

            // The same adapter instance handles all pre and post load, update, insert and delete
            // events.
            configuration.SetListener(ListenerType.PreLoad, sqlPersistentObjectListenerAdapter);
            configuration.SetListener(ListenerType.PostLoad, sqlPersistentObjectListenerAdapter);

            configuration.SetListener(ListenerType.PreUpdate, sqlPersistentObjectListenerAdapter);
            configuration.SetListener(ListenerType.PostUpdate, sqlPersistentObjectListenerAdapter);

            configuration.SetListener(ListenerType.PreInsert, sqlPersistentObjectListenerAdapter);
            configuration.SetListener(ListenerType.PostInsert, sqlPersistentObjectListenerAdapter);

            configuration.SetListener(ListenerType.PreDelete, sqlPersistentObjectListenerAdapter);
            configuration.SetListener(ListenerType.PostDelete, sqlPersistentObjectListenerAdapter);

            // Delete itself is handled by a separate listener, not by the adapter.
            configuration.SetListener(ListenerType.Delete, new DalreNixDeleteEventListener());
        }

        private static int CalculateSchemaHash(Configuration configuration)
        {
            var statements = new List<string>();
            var schemaExport = new SchemaExport(configuration);
            // The create script is only collected through the callback; false keeps it from being
            // run against the database.
            schemaExport.Create(statements.Add, false);

            // Sorting case-insensitively makes the hash independent of the order in which mappings
            // were added.
            statements.Sort(StringComparer.InvariantCultureIgnoreCase);

            var sb = new StringBuilder();
            foreach (var s in statements)
            {
                sb.AppendLine(s);
            }
            
            string query = sb.ToString();
            log.DebugFormat("Database schema creation script:\n{0}", query);

            // string.GetHashCode is used as the schema hash, so the stored value only matches
            // while the same runtime hash algorithm is in use; it is kept non-negative, the form
            // in which the project file stores it (as the major part of a version).
            return query.GetHashCode() & int.MaxValue;
        }

        private static Version RetrieveVersion(IDictionary<string, string> persistedVersions, bool newFile, IPlugin plugin)
        {
            // Use a specific version when it is in the dictionary, the current version when it concerns a new project or the oldest when it concerns a project where the plugin 
            // was not loaded last time it was opened.
            Version version = persistedVersions.ContainsKey(plugin.Name) ?
                                    new Version(persistedVersions[plugin.Name]) :
                                    newFile ? new Version(plugin.FileFormatVersion) : new Version(0, 1);

            if(version.Build != -1)
                return new Version(version.Major, version.Minor, version.Build);
            return new Version(version.Major, version.Minor);
        }

        /// <summary>
        /// Used as an assembly resolver to resolve the plugin dlls when nescessary.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Matches on simple name only; returns null when no loaded assembly has that name.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == args.Name);
        }

        /// <summary>
        /// Changes the any type to a metatype so we can store more types inside the same
        /// discriminator of an any type (string) column. When the metatypes are set
        /// then the hibernate configurator will create a table and column by generating
        /// a column that creates a field for the type metadata and a column
        /// that 
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="aliases"></param>
        /// <param name="parentType"></param>
        /// <param name="anyTypes"></param>
        private static void AddAnyTypeMappingsTo(
            Configuration cfg, 
            IEnumerable<KeyValuePair<string, string>> aliases, 
            Type parentType, 
            IEnumerable<Type> anyTypes)
        {
            // A missing parent mapping is only logged and the any type is left unchanged.
            PersistentClass configuration = cfg.ClassMappings.FirstOrDefault(c => c.EntityName == parentType.FullName);
            if (configuration == null)
            {
                log.FatalFormat(Properties.Resources.NHibernateConfigurationProvider_AddAnyTypeMappingsTo_Classmapping_for__0__not_found_, parentType);
                return;
            }

            // Takes the first any-valued property; throws if the class has none.
            Any value = configuration.PropertyIterator.Where(p => p.Value is Any).Select(p => (Any)p.Value).First();

            // Meta values are rebuilt from scratch, keyed by type name with assembly name.
            value.MetaValues = new Dictionary<object, string>();
            foreach (var type in anyTypes)
            {
                value.MetaValues[TypeStringConvertor.ToNameWithAssemblyName(type)] = type.FullName;
            }

            // Old class names that alias one of these types are added as extra discriminator keys
            // pointing to the same class.
            foreach (var a in aliases.Where(a => anyTypes.Any(at => TypeStringConvertor.ToNameWithAssemblyName(at) == a.Value)))
            {
                string discriminatorKey = a.Key;
                var t = ReflectHelper.ClassForName(a.Value);
                value.MetaValues[discriminatorKey] = t.FullName;
            }

            // The expected count ignores alias keys, so it holds only when the rebuilt any type
            // reports one key per type.
            ThrowIfAnyMappingWasCorrupted(value, anyTypes.Count());
        }

        private static void ThrowIfAnyMappingWasCorrupted(Any any, int expectedNumberOfMetaValues)
        {
            var anyType = (AnyType)((SimpleValue)any).Type;

            var metaType = anyType.Subtypes[0] as MetaType;
            if (metaType == null)
            {
                throw new InvalidOperationException(Properties.Resources.NHibernateConfigurationProvider_ThrowIfAnyMappingWasCorrupted_);
            }

            // The meta type keeps its keys in a non-public field (_keys in NHibernate 5), read by reflection.
            var metaValues = (System.Collections.IDictionary)TypeUtils.GetField(metaType, "_keys");

            if (metaValues.Count != expectedNumberOfMetaValues)
                throw new InvalidOperationException(Properties.Resources.NHibernateConfigurationProvider_ThrowIfAnyMappingWasCorrupted_);
        }

        private static void SetConnectionString(Configuration cfg, string databaseFileName)
        {
            cfg.Properties[global::NHibernate.Cfg.Environment.ConnectionString] =
                NHibernateProjectRepositoryHelper.GetConnectionString(databaseFileName);
        }

        private static IDictionary<string, string> GetTypeAliases(Configuration configuration)
        {
            var aliases = new Dictionary<string, string>();
            foreach (PersistentClass m in configuration.ClassMappings)
            {
                // Classes renamed over time carry their old name in this meta attribute; later
                // mappings with the same old name overwrite earlier ones.
                if (m.MetaAttributes.ContainsKey(OldClassNameAttribute))
                {
                    string key = m.MetaAttributes[OldClassNameAttribute].Value;
                    aliases[key] = TypeStringConvertor.ToNameWithAssemblyName(m.MappedClass);
                }
            }
            return aliases;
        }
    }
}
