/*
 * Holds an NHibernate Configuration together with three values that describe it; the constructor
 * sets all four, and the private setters keep them fixed afterwards.
 */
using NHibernate.Cfg;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    public class ConfigurationInfo
    {
        /// <summary>
        /// isLegacy feeds IsBackwardCompatibilityRequired, and upgradeSchema feeds
        /// IsSchemaUpgradeRequired.
        /// </summary>
        public ConfigurationInfo(Configuration configuration, bool isLegacy, bool upgradeSchema, int schemaHash)
        {
            Configuration = configuration;
            IsBackwardCompatibilityRequired = isLegacy;
            IsSchemaUpgradeRequired = upgradeSchema;
            SqlSchemaHash = schemaHash;
        }

        public Configuration Configuration { get; private set; }

        public bool IsBackwardCompatibilityRequired { get; private set; }

        public bool IsSchemaUpgradeRequired { get; private set; }

        public int SqlSchemaHash { get; private set; }
    }
}
