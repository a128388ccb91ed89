using System;
using System.Data;

namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Upgrades the objects of a project file written by an older version while they are loaded.
    /// A plugin's legacy mapping names a persister that hands each loaded entity to its loader.
    /// </summary>
    public interface ILegacyLoader
    {
        /// <summary>
        /// Gives the object behind a lazy-loading proxy (set by the repository, so loaders need no
        /// reference to the persistence library).
        /// </summary>
        Func<object, object> DeproxifyFunc { get; set; }

        /// <summary>
        /// Called for each entity after its mapped properties are set; the connection reads the
        /// old columns that are no longer mapped.
        /// </summary>
        void OnAfterInitialize(object entity, IDbConnection dbConnection);

        /// <summary>
        /// Called once the whole project is loaded and upgraded.
        /// </summary>
        void OnAfterProjectMigrated(Project project);
    }
}
