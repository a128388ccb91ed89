using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Plugin of the application: it offers data types, importers, exporters and the assemblies
    /// holding its persistent types.
    /// </summary>
    public abstract class ApplicationPlugin : IPlugin
    {
        private IApplication application;

        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract string Description { get; }

        public abstract string Version { get; }

        public abstract string FileFormatVersion { get; }

        public virtual Image Image
        {
            get { return null; }
        }

        public virtual bool IsActive { get; protected set; }

        /// <summary>
        /// Set by the application when the plugin is loaded.
        /// </summary>
        public virtual IApplication Application
        {
            get { return application; }
            set { application = value; }
        }

        public virtual void Activate()
        {
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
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
