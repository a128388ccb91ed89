/*
 * Registers the common-tools plugin with the Mono.Addins host and reports what it contributes:
 * display metadata, two kinds of creatable data item, importers for projects, restart states and
 * time-series CSV files, exporters for project items and restart states, the assemblies that hold
 * persisted types, and a data access listener. Each Get method is an iterator, so the host gets
 * new importer, exporter or listener instances every time it enumerates one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Workflow.DataItems.ValueConverters;
using ObraZo.Units;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Functions;
using DalreNix.Plugins.CommonTools.Properties;
using Mono.Addins;

namespace DalreNix.Plugins.CommonTools
{
    /// <summary>
    /// The Extension attribute is how Mono.Addins finds this class as an IPlugin extension point
    /// implementation.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class CommonToolsApplicationPlugin : ApplicationPlugin, IDataAccessListenersProvider
    {
        public override string Name
        {
            get { return "CommonToolsPlugin"; }
        }

        public override string DisplayName
        {
            get { return Resources.CommonToolsApplicationPlugin_DisplayName_DalreNix_Common_Tools_Plugin; }
        }

        public override string Description
        {
            get { return Resources.CommonToolsApplicationPlugin_Description; }
        }

        public override string Version
        {
            // Read from this plugin's own assembly at run time, so it follows the build number
            // rather than a literal.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override string FileFormatVersion
        {
            // A fixed literal, unlike Version, so it changes only when this string is edited.
            get { return "1.1.0.0"; }
        }

        public override Image Image
        {
            get { return Resources.gear; }
        }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            // Each CreateData lambda ignores its owner argument and returns a fresh instance.
            yield return new DataItemInfo<Url>
            {
                Name = Resources.CommonToolsApplicationPlugin_GetDataItemInfos_Web_Link,
                Category = Resources.Category_General,
                Image = Resources.link,
                CreateData = owner => new Url()
            };

            yield return new DataItemInfo<TextDocument>
            {
                Name = Resources.CommonToolsApplicationPlugin_GetDataItemInfos_Text_Document,
                Category = Resources.Category_General,
                Image = Resources.textdocument,
                CreateData = owner =>
                {
                    // Named after the item kind so a newly created document shows a readable name.
                    var textDocument = new TextDocument(false);
                    textDocument.Name = Resources.CommonToolsApplicationPlugin_GetDataItemInfos_Text_Document;
                    return textDocument;
                }
            };
        }

        public override IEnumerable<IFileImporter> GetFileImporters()
        {
            yield return new ProjectImporter();
            yield return new FileBasedRestartStateImporter();
            yield return new TimeSeriesCsvFileImporter();
        }

        public override IEnumerable<IFileExporter> GetFileExporters()
        {
            yield return new ProjectItemExporter();
            yield return new FileBasedRestartStateExporter();
        }

        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            // Each typeof(...).Assembly yields the assembly that defines that type; the host
            // treats these as the assemblies that contain persistent types.
            yield return typeof(ParameterValueConverter).Assembly;
            yield return typeof(Url).Assembly;
            yield return typeof(Function).Assembly;
            yield return typeof(Unit).Assembly;
        }

        /// <summary>
        /// Implements IDataAccessListenersProvider and yields one new listener per enumeration.
        /// </summary>
        public IEnumerable<IDataAccessListener> CreateDataAccessListeners()
        {
            yield return new CommonToolsDataAccessListener();
        }
    }
}
