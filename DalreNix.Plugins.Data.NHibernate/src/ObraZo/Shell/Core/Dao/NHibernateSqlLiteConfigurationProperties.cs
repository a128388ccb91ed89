/*
 * Builds a new dictionary of NHibernate settings for SQLite on each call, so callers may add to
 * it, for example a connection string.
 */
using System.Collections.Generic;
using NHibernate.Connection;
using NHibernate.Dialect;
using NHibernate.Driver;
using Environment = NHibernate.Cfg.Environment;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// NHibernate settings of a SQLite project file (through System.Data.SQLite).
    /// </summary>
    public static class NHibernateSqlLiteConfigurationProperties
    {
        public static IDictionary<string, string> GetConfigurationProperties()
        {
            return new Dictionary<string, string>
                       {
                           { Environment.Dialect, typeof(SQLiteDialect).AssemblyQualifiedName },
                           { Environment.ConnectionDriver, typeof(SQLite20Driver).AssemblyQualifiedName },
                           { Environment.ConnectionProvider, typeof(DriverConnectionProvider).AssemblyQualifiedName },
                           { Environment.QuerySubstitutions, "true=1;false=0" },
                           { Environment.Hbm2ddlKeyWords, "none" },
                           { Environment.UseProxyValidator, "false" }
                       };
        }
    }
}
