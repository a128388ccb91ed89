using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Keeps, in a table of the project file, the file format version of each plugin that wrote it
    /// and the hash of the database schema.
    /// </summary>
    public class SqlPluginVersionManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SqlPluginVersionManager));

        private const string TableName = "plugin_versions";

        private readonly IDictionary<string, string> pluginVersions = new Dictionary<string, string>();

        /// <summary>
        /// The current file format version of a plugin, written to new project files.
        /// </summary>
        public void AddPluginVersion(string pluginName, string version)
        {
            pluginVersions[pluginName] = version;
        }

        /// <summary>
        /// The versions stored in the project file; the schema hash under
        /// <see cref="NHibernateConfigurationProvider.DbSchemaHashKey"/>.
        /// </summary>
        /// <exception cref="FileNotFoundException">No file at path.</exception>
        /// <exception cref="InvalidOperationException">The file is no project file.</exception>
        public IDictionary<string, Version> LoadPluginVersions(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format(Properties.Resources.SqlPluginVersionManager_LoadPluginVersions_Could_not_find_file___0_, path), path);
            }

            var versions = new Dictionary<string, Version>();
            try
            {
                using (var connection = OpenConnection(path))
                using (var command = new SQLiteCommand(connection.CreateCommand()))
                {
                    command.CommandText = "SELECT name, version FROM " + TableName;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var name = reader.GetString(0);
                            var version = reader.GetString(1);
                            versions[name] = name == NHibernateConfigurationProvider.DbSchemaHashKey
                                                 ? new Version(int.Parse(version) & int.MaxValue, 0)
                                                 : new Version(version);
                        }
                    }
                }
            }
            catch (DbException e)
            {
                throw new InvalidOperationException(string.Format("'{0}' is not a project file: {1}", path, e.Message), e);
            }
            return versions;
        }

        /// <summary>
        /// Writes the current versions of the plugins and the schema hash to a new project file.
        /// </summary>
        public void SavePluginVersions(string path, int schemaHash)
        {
            using (var connection = OpenConnection(path))
            {
                Execute(connection, "CREATE TABLE IF NOT EXISTS " + TableName + " (name TEXT PRIMARY KEY, version TEXT)");
                Execute(connection, "DELETE FROM " + TableName);
                foreach (var pluginVersion in pluginVersions)
                {
                    Execute(connection, "INSERT INTO " + TableName + " (name, version) VALUES (@name, @version)", pluginVersion.Key, pluginVersion.Value);
                }
                SaveSchemaHash(connection, schemaHash);
            }
        }

        /// <summary>
        /// Writes the hash of the schema after an update of it.
        /// </summary>
        public void SaveSchemaHash(string path, int schemaHash)
        {
            using (var connection = OpenConnection(path))
            {
                SaveSchemaHash(connection, schemaHash);
            }
        }

        private static void SaveSchemaHash(IDbConnection connection, int schemaHash)
        {
            log.DebugFormat("Schema hash {0}", schemaHash);
            Execute(connection, "INSERT OR REPLACE INTO " + TableName + " (name, version) VALUES (@name, @version)",
                    NHibernateConfigurationProvider.DbSchemaHashKey, schemaHash.ToString());
        }

        private static IDbConnection OpenConnection(string path)
        {
            var connection = new System.Data.SQLite.SQLiteConnection(NHibernateProjectRepositoryHelper.GetConnectionString(path));
            connection.Open();
            return connection;
        }

        private static void Execute(IDbConnection connection, string sql, params string[] values)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                var names = new[] { "@name", "@version" };
                for (var i = 0; i < values.Length; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = names[i];
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
