using System.Collections.Generic;
using System.Reflection;
using DalreNix.Plugins.Data.NHibernate.Properties;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.Data.NHibernate
{
    /// <summary>
    /// The project file plugin: its persistent assembly holds the mappings of the project, its
    /// folders and data items. The project repository factory registers it first.
    /// </summary>
    public class NHibernateDaoApplicationPlugin : ApplicationPlugin
    {
        public override string Name
        {
            get { return "NHibernateDao"; }
        }

        public override string DisplayName
        {
            get { return Resources.NHibernateDaoApplicationPlugin_DisplayName_DalreNix_Project_File_Plugin; }
        }

        public override string Description
        {
            get { return Resources.NHibernateDaoApplicationPlugin_Description; }
        }

        public override string FileFormatVersion
        {
            get { return "1.0.0.0"; }
        }

        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield return typeof(Project).Assembly;
        }
    }
}
