namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    public static class NHibernateProjectRepositoryHelper
    {
        /// <summary>
        /// Connection string of the SQLite project file at path.
        /// </summary>
        public static string GetConnectionString(string path)
        {
            return string.Format("Data Source={0};Version=3", path);
        }
    }
}
