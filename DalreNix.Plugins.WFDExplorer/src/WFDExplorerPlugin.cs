/*
 * Identifies the WFD-Explorer plugin to the shell and prepares its runtime settings. On activation
 * it points the working directory of each model and of the ecotope importer at its own subfolder
 * of the user settings directory, then initialises the configuration helper. It also lists, in a
 * fixed order, the assemblies whose objects are persisted, and supplies a data access listener.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using DalreNix.Plugins.WFDExplorer.Models;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Utils.Reflection;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;
using DalreNix.Plugins.WFDExplorer.Properties;
using PluginBase = ObraZo.Shell.Core.PluginBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// WFDExplorerPlugin (WFD-PowerTool)
    /// </summary>
    public class WFDExplorerPlugin : PluginBase, IDataAccessListenersProvider
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDExplorerPlugin));

        public override string Name
        {
            get { return "WFD-Explorer Plugin"; }
        }

        public override string Description
        {
            get 
            { 
                return "Water Framework Directive Explorer plugin for evaluation of ecological state of waterbodies";
            }
        }

        public override void Activate()
        {
            // The base activation runs before any default directory is set.
            base.Activate();

            // provide default QBWAT directory

            WaterFlowModelApi.DefaultWorkingDirectory = 
                System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "WaterFlowModel0D") + System.IO.Path.DirectorySeparatorChar;
            WaterQualityModelApi.DefaultWorkingDirectory =
                System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "WaterQualityModel0D") + System.IO.Path.DirectorySeparatorChar;
            EcologyModel.DefaultWorkingDirectory =
                System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "Ecology") + System.IO.Path.DirectorySeparatorChar;

            Importers.EcotopeDataImporter.DefaultWorkingDirectory =
                System.IO.Path.Combine(Application.GetUserSettingsDirectoryPath(), "Plugins", "WfdExplorer", "DataCheck") + System.IO.Path.DirectorySeparatorChar;

            // Runs last, after every default working directory has been assigned.
            Services.Configuration.WFDExplorerConfigurationHelper.Initialize();
        }


        public override Image Image
        {
            // Converts the icon on every read, so each call returns a new Bitmap.
            get { return Resources.WFDExplorerLogo.ToBitmap(); }
        }


        /// <summary>
        /// Saving order of the WFD-Powertool DataObjects. (The order of this items is very important! Don't
        /// change then if you don't have clear understanding what are you doing!)
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            // The yields are lazy, so each enumeration produces the three assemblies again in this
            // same order.
            yield return GetType().Assembly; // Points to WFD.PowerTool core
            yield return typeof(IWaterType).Assembly;
            yield return typeof(EcologyKnowledgeModel).Assembly;
        }
        
        public override string Version
        {
            get { return AssemblyUtils.GetAssemblyVersion(); }
        }

        public IEnumerable<IDataAccessListener> DataAccessListeners
        {
            get
            {
                // Each enumeration of this property creates a new listener instance.
                yield return new WFDDataAccessListener();
            }
        }
    }
}
