using System.Collections.Generic;
using System.Reflection;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Plugin of the application: it offers data types, importers, exporters and the assemblies
    /// holding its persistent types.
    /// </summary>
    public abstract class ApplicationPlugin : Plugin
    {
        private IApplication application;

        /// <summary>
        /// Set by the application when the plugin is loaded.
        /// </summary>
        public virtual IApplication Application
        {
            get { return application; }
            set { application = value; }
        }

        public virtual IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            yield break;
        }

        public virtual IEnumerable<IFileImporter> GetFileImporters()
        {
            yield break;
        }

        public virtual IEnumerable<IFileExporter> GetFileExporters()
        {
            yield break;
        }

        /// <summary>
        /// Assemblies whose types can be saved in a project.
        /// </summary>
        public virtual IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield break;
        }
    }
}
