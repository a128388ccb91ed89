/*
 * Builds project repositories that all share one session provider, and passes plugins, data access
 * listeners and parsed mapping documents on to that provider's configuration provider. The
 * constructor registers one default plugin and three listeners before callers can add their own.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.Data.NHibernate.DataAccessListeners;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    public class NHibernateProjectRepositoryFactory : IProjectRepositoryFactory
    {
        public NHibernateProjectRepositoryFactory()
        {
            SessionProvider = new NHibernateSessionProvider();
            
            AddPlugin(new NHibernateDaoApplicationPlugin());
            AddDataAccessListener(new FileBasedDataAccessListener());
            AddDataAccessListener(new BubblingDataAccessListener());
            AddDataAccessListener(new ModelBaseDataAccessListener());
        }

        public NHibernateSessionProvider SessionProvider { get; private set; }

        public NHibernateProjectRepository CreateNew()
        {
            // Every repository from this factory gets the same SessionProvider instance rather
            // than a copy.
            return new NHibernateProjectRepository(SessionProvider);
        }

        IProjectRepository IProjectRepositoryFactory.CreateNew()
        {
            return CreateNew();
        }

        public void AddPlugin(IPlugin plugin)
        {
            // The plugin's file format version goes to the version manager before the plugin
            // itself is added.
            SessionProvider.ConfigurationProvider.VersionManager.AddPluginVersion(plugin.Name, plugin.FileFormatVersion);
            SessionProvider.ConfigurationProvider.AddPlugin(plugin);
        }

        public void AddDataAccessListener(IDataAccessListener dataAccessListener)
        {
            SessionProvider.ConfigurationProvider.AddDataAccessListener(dataAccessListener);   
        }

        public void AddMappingStreams(IEnumerable<Stream> mappingStreams)
        {
            foreach (var mappingStream in mappingStreams)
            {
                // Each stream is parsed into its own XmlDocument. A stream that is not well-formed
                // XML makes Load throw, and documents loaded before it stay registered.
                var doc = new XmlDocument();
                doc.Load(mappingStream);

                SessionProvider.ConfigurationProvider.AddMappingDocument(doc);
            }
        }
    }
}
