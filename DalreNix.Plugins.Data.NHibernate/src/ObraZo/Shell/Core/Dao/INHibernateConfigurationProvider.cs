using System.Collections.Generic;
using System.Xml;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Builds the NHibernate configuration of a project file from the mappings of the registered
    /// plugins.
    /// </summary>
    public interface INHibernateConfigurationProvider
    {
        IEnumerable<IPlugin> Plugins { get; }

        void AddPlugin(IPlugin plugin);

        void AddMappingDocument(XmlDocument mappingDocument);

        void AddDataAccessListener(IDataAccessListener listener);

        /// <summary>
        /// The configuration for the project file at path: mappings of the versions the file was
        /// written with (all current for a new file).
        /// </summary>
        ConfigurationInfo GetConfigurationFor(string path, bool newFile);
    }
}
