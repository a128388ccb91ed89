/*
 * Registers WFD Explorer with the shell. It supplies fixed identity strings, a data item that
 * creates a WFDProject, a network importer and exporter, the assemblies to persist, and a
 * data-access listener. Activate first runs the base activation. It then points the default
 * working directories of the flow, quality and ecology models and the ecotope importer at
 * subfolders of the user settings directory. Only then does it initialize the configuration
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services.Configuration;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using Mono.Addins;
using log4net;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// Application plugin for wfd explorer project handling
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class WfdExplorerApplicationPlugin : ApplicationPlugin, IDataAccessListenersProvider
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WfdExplorerApplicationPlugin));

        #region IPlugin Members

        public override string Name
        {
            get { return "WFD-Explorer Plugin"; }
        }

        public override string DisplayName
        {
            get { return "WFD-Explorer Plugin"; }
        }

        public override string Description
        {
            get { return "Water Framework Directive Explorer plugin for evaluation of ecological state of waterbodies"; }
        }

        public override string FileFormatVersion
        {
            get { return "2.3.0.0"; }
        }

        public override void Activate()
        {
            base.Activate();

            // overwrite some default working directories:
            WaterFlowModelApi.DefaultWorkingDirectory = System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "WaterFlowModel0D") + System.IO.Path.DirectorySeparatorChar;
            WaterQualityModelApi.DefaultWorkingDirectory = System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "WaterQualityModel0D") + System.IO.Path.DirectorySeparatorChar;
            EcologyModel.DefaultWorkingDirectory = System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "Ecology") + System.IO.Path.DirectorySeparatorChar;
            EcotopeDataImporter.DefaultWorkingDirectory = System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "DataCheck") + System.IO.Path.DirectorySeparatorChar;

            // Runs only after all four working directories are set.
            WFDExplorerConfigurationHelper.Initialize();
        }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            yield return new DataItemInfo<WFDProject>
                         {
                             Name = Properties.Resources.WFDExplorer_Name_WFD_project,
                             Category = Properties.Resources.WFDExplorer_Category_WFD_Explorer,
                             Image = Properties.Resources.WFDProject,
                             AdditionalOwnerCheck = owner => Application.Project == null || !Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().Any(),

                             CreateData = owner =>
                                          {
                                              var wfdProject = new WFDProject();
                                              // Each new project is filled with emission types
                                              // read from the embedded SourceEmissionTypes.csv.
                                              SourceEmissionTypeImporter.ImportSourceEmissionTypesFromResources("SourceEmissionTypes.csv",
                                                    wfdProject.SourceEmissionTypes);
                                              return wfdProject;
                                          }
                         };
        }

        public override IEnumerable<IFileImporter> GetFileImporters()
        {
            yield return new WFDNetworkFileImporter();
        }

        public override IEnumerable<IFileExporter> GetFileExporters()
        {
            yield return new WFDNetworkFileExporter();
        }

        public override Image Image
        {
            get
            {
                Log.Debug("Return real image here");
                // Logs a debug line and returns a new blank 32×32 bitmap on every call.
                return new Bitmap(32, 32);
            }
        }

        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            // Persists the plugin's own assembly plus the two knowledge-base assemblies.
            yield return GetType().Assembly;
            yield return typeof(global::WFDExplorer.EcologyKnowledgeBase.IWaterType).Assembly;
            yield return typeof(global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.EcologyKnowledgeModel).Assembly;
        }

        public override string Version
        {
            // Comes from the assembly version, unlike the hard-coded FileFormatVersion.
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        #endregion

        #region IDataAccessListenersProvider Members

        public IEnumerable<IDataAccessListener> CreateDataAccessListeners()
        {
            // The listener is returned without a ProjectRepository, which must be assigned before
            // a WFDProject or WFDNetwork loads.
            yield return new WFDDataAccessListener();
        }
        #endregion
    }
}
