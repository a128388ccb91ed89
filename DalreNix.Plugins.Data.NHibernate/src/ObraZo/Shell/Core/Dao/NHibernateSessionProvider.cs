using System.Data.Common;
using System.IO;
using DalreNix.Plugins.Data.NHibernate.Properties;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Tool.hbm2ddl;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Opens NHibernate sessions on project files: a new file gets the schema of the current
    /// mappings; an existing one is read with the mappings of the plugin versions it was written
    /// with, its schema brought up to date when it differs. A session works on a connection of its
    /// own, which the repository may replace (save as).
    /// </summary>
    public class NHibernateSessionProvider
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NHibernateSessionProvider));

        public NHibernateSessionProvider() : this(new NHibernateConfigurationProvider())
        {
        }

        public NHibernateSessionProvider(NHibernateConfigurationProvider configurationProvider)
        {
            ConfigurationProvider = configurationProvider;
        }

        public NHibernateConfigurationProvider ConfigurationProvider { get; private set; }

        /// <summary>
        /// A new, empty project file at path (replacing a file there) and a session on it.
        /// </summary>
        public ISession CreateNewDbAndOpenSessionFor(string path)
        {
            log.Debug(Resources.NHibernateSessionProvider_CreateNewDbAndOpenSessionFor_Creating_database____);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            log.Debug(Resources.NHibernateSessionProvider_CreateNewDbAndOpenSessionFor_Creating_new_database_configuration____);
            var configurationInfo = ConfigurationProvider.GetConfigurationFor(path, true);

            log.Debug(Resources.NHibernateSessionProvider_CreateNewDbAndOpenSessionFor_Creating_database_schema____);
            new SchemaExport(configurationInfo.Configuration).Create(false, true);
            ConfigurationProvider.VersionManager.SavePluginVersions(path, configurationInfo.SqlSchemaHash);

            return GetSessionFor(configurationInfo, path);
        }

        /// <summary>
        /// A session on the project file at path.
        /// </summary>
        /// <exception cref="FileNotFoundException">No file at path.</exception>
        public ISession GetOpenSessionForExisting(string path, out ConfigurationInfo configurationInfo)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(Resources.NHibernateSessionProvider_GetOpenSessionForExisting_Unable_to_open_project_file__File_does_not_exist_, path);
            }

            configurationInfo = ConfigurationProvider.GetConfigurationFor(path, false);
            if (configurationInfo.IsSchemaUpgradeRequired)
            {
                log.Info(Resources.NHibernateSessionProvider_GetOpenSessionForExisting_Schema_changes_detected__performing_schema_update_of_database);
                new SchemaUpdate(configurationInfo.Configuration).Execute(false, true);
                ConfigurationProvider.VersionManager.SaveSchemaHash(path, configurationInfo.SqlSchemaHash);
                log.Info(Resources.NHibernateSessionProvider_GetOpenSessionForExisting_Schema_update_done_ + path);
            }
            else
            {
                log.Debug(Resources.NHibernateSessionProvider_GetOpenSessionForExisting_No_schema_changes_detected__database_schema_update_skipped);
            }

            return GetSessionFor(configurationInfo, path);
        }

        /// <summary>
        /// A new open connection to the project file at path, made by the session's driver.
        /// </summary>
        public static DbConnection OpenConnection(ISessionFactory sessionFactory, string path)
        {
            var connection = ((ISessionFactoryImplementor) sessionFactory).ConnectionProvider.Driver.CreateConnection();
            connection.ConnectionString = NHibernateProjectRepositoryHelper.GetConnectionString(path);
            connection.Open();
            return connection;
        }

        private static ISession GetSessionFor(ConfigurationInfo configurationInfo, string path)
        {
            log.Debug(Resources.NHibernateSessionProvider_GetSessionFor_Creating_database_session____);
            var sessionFactory = configurationInfo.Configuration.BuildSessionFactory();
            return sessionFactory.WithOptions().Connection(OpenConnection(sessionFactory, path)).OpenSession();
        }
    }
}
