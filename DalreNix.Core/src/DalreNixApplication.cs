/*
 * Starts the program's core once and then holds one project at a time. Run loads the application
 * plugins and lets each register its persistent assemblies, data access listeners, data item
 * infos, importers and exporters. It then builds the project service on the repository factory,
 * opens a new temporary project, and only after that activates the enabled plugins. Creating,
 * opening and closing projects all go through the Project setter, which raises ProjectClosing for
 * the old project and ProjectOpened for the new one. Each new project hands its repository on to
 * the data item service and to the project importers and exporters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using DalreNix.Core.Properties;
using DalreNix.Core.Services;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Services;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Core
{
    /// <summary>
    /// The application: finds and activates the plugins, registers what they offer and holds the
    /// open project. Run it once.
    /// </summary>
    public class DalreNixApplication : IApplication
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DalreNixApplication));

        /// <summary>
        /// Filled once by InitializePlugins; this order is the order in which plugins register
        /// their types, importers and exporters and are later activated.
        /// </summary>
        private readonly IList<ApplicationPlugin> plugins = new List<ApplicationPlugin>();
        /// <summary>
        /// These three lists are filled in Run from every loaded plugin, disabled ones included:
        /// only activation looks at the disabledPlugins setting.
        /// </summary>
        private readonly List<DataItemInfo> dataItemInfos = new List<DataItemInfo>();
        private readonly List<IFileImporter> fileImporters = new List<IFileImporter>();
        private readonly List<IFileExporter> fileExporters = new List<IFileExporter>();
        /// <summary>
        /// Wraps Settings.Default; Exit saves Settings.Default only when this wrapper reports
        /// changes.
        /// </summary>
        private readonly DalreNixApplicationSettings userSettings;

        /// <summary>
        /// Null until Run; the project properties below then return null or false.
        /// </summary>
        private ProjectService projectService;
        private Project project;
        /// <summary>
        /// Set by the first Run and never cleared, so Run throws on any second call, even after
        /// Exit.
        /// </summary>
        private bool runCalled;

        public event Action<Project> ProjectOpened;
        public event Action<Project> ProjectClosing;
        public event Action AfterRun;

        public DalreNixApplication()
        {
            userSettings = new DalreNixApplicationSettings(Settings.Default);
            // Keeps projects in memory by default. Run registers the plugins on this factory and
            // hands it to the project service, so a different factory has to be set before Run.
            ProjectRepositoryFactory = new ProjectRepositoryFactory<InMemoryProjectRepository>();
            // No scripts are run unless another runner is set.
            ScriptRunner = new NoScriptRunner();
            ActivityRunner = new ObraZo.Shell.Core.Workflow.ActivityRunner();
            ModelService = new ModelService(this);
        }

        /// <summary>
        /// Makes the repositories of the projects; set it before Run to store projects elsewhere
        /// than in memory.
        /// </summary>
        public IProjectRepositoryFactory ProjectRepositoryFactory { get; set; }

        public IList<ApplicationPlugin> Plugins
        {
            get { return plugins; }
        }

        public IEnumerable<DataItemInfo> DataItemInfos
        {
            get { return dataItemInfos; }
        }

        public IEnumerable<IFileImporter> FileImporters
        {
            get { return fileImporters; }
        }

        public IEnumerable<IFileExporter> FileExporters
        {
            get { return fileExporters; }
        }

        public ApplicationSettingsBase UserSettings
        {
            get { return userSettings; }
        }

        public bool IsRunning { get; private set; }

        public IScriptRunner ScriptRunner { get; set; }

        public ObraZo.Shell.Core.Workflow.IActivityRunner ActivityRunner { get; private set; }

        public IModelService ModelService { get; private set; }

        /// <summary>
        /// Made for each project opened or created, on the project's repository.
        /// </summary>
        public IDataItemService DataItemService { get; private set; }

        public Project Project
        {
            get { return project; }
            // Raises ProjectClosing for the old project, then ProjectOpened for the new one, even
            // when both are the same object; setting null raises only ProjectClosing, so neither
            // event ever gets null.
            set
            {
                if (project != null && ProjectClosing != null)
                {
                    ProjectClosing(project);
                }

                project = value;

                if (project != null && ProjectOpened != null)
                {
                    ProjectOpened(project);
                }
            }
        }

        public string ProjectDataDirectory
        {
            get { return projectService != null ? projectService.ProjectDataDirectory : null; }
        }

        public string ProjectFilePath
        {
            // Null before Run, or when the project service has no repository.
            get { return projectService != null && projectService.ProjectRepository != null ? projectService.ProjectRepository.Path : null; }
        }

        public bool IsProjectTemporary
        {
            get { return projectService != null && projectService.IsTemporary; }
        }

        /// <summary>
        /// True when the plugin is named in the disabledPlugins setting: it is loaded but not
        /// activated.
        /// </summary>
        public bool IsPluginDisabled(IPlugin plugin)
        {
            // A missing setting means no plugin is disabled; names must match plugin.Name exactly,
            // e.g. 'Foo' does not disable a plugin named 'foo'.
            var disabledPlugins = (StringCollection) userSettings["disabledPlugins"];
            return disabledPlugins != null && disabledPlugins.Contains(plugin.Name);
        }

        /// <summary>
        /// The plugins of type T in the program's folder, filtered by the
        /// loadedPluginsFilterExpression setting.
        /// </summary>
        public IList<T> LoadPlugins<T>() where T : IPlugin
        {
            var filterExpression = (string) userSettings["loadedPluginsFilterExpression"];
            // Every call asks the PluginManager again; the gui calls this for its own plugin type
            // with the same filter.
            return PluginManager.GetPlugins(filterExpression).OfType<T>().ToList();
        }

        public void Run()
        {
            // Checked first, so a running application gets the 'already running' message rather
            // than the once-only one.
            if (IsRunning)
            {
                throw new InvalidOperationException(Resources.DalreNixApplication_Run_Application_is_already_running);
            }
            if (runCalled)
            {
                throw new InvalidOperationException(Resources.DalreNixApplication_Run_You_can_call_Run___only_once_per_application);
            }
            runCalled = true;

            var stopwatch = Stopwatch.StartNew();

            log.Info(Resources.DalreNixApplication_Run_Starting_DalreNix____);
            LogSystemInfo();

            log.Info(Resources.DalreNixApplication_Run_Initializing_plugins____);
            // Order matters: plugins are loaded and given this application, then registered on the
            // repository factory, and only then is the project service built on that factory.
            InitializePlugins();
            RegisterPersistentAssemblies();
            RegisterDataTypes();
            RegisterImporters();
            RegisterExporters();

            log.Info(Resources.DalreNixApplication_Run_Initializing_project_repository____);
            projectService = new ProjectService(ProjectRepositoryFactory);
            // Set before CreateNewProject, which throws while IsRunning is false.
            IsRunning = true;

            log.Info(Resources.DalreNixApplication_Run_Creating_new_project____);
            // The first project is opened before any plugin is activated, so ProjectOpened for it
            // fires before any plugin's Activate runs.
            CreateNewProject();

            log.Info(Resources.DalreNixApplication_Run_Activating_plugins____);
            ActivatePlugins();

            log.Info(Resources.DalreNixApplication_Run_Waiting_until_all_plugins_are_activated____);
            // Raised only after every enabled plugin has been activated.
            if (AfterRun != null)
            {
                AfterRun();
            }

            InitializePluginResources();

            log.InfoFormat(Resources.DalreNixApplication_Run_DalreNix_is_ready__started_in__0_F3__sec_, stopwatch.Elapsed.TotalSeconds);
        }

        public void CreateNewProject()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException(Resources.DalreNixApplication_CreateNewProject_Run___must_be_called_first_before_project_can_be_opened);
            }

            // The old project is closed first, so ProjectClosing fires and the service closes it
            // before the temporary project is made.
            CloseProject();
            Project = projectService.CreateNewProjectInTemporaryFolder();
            // Each new project has its own repository, and it is passed on here.
            SetProjectRepositoryOfProjectImportersAndExporters();
        }

        /// <summary>
        /// Closes the open project and opens the one in the project file; when that fails a new
        /// project is open.
        /// </summary>
        public void OpenProject(string path)
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException(Resources.DalreNixApplication_CreateNewProject_Run___must_be_called_first_before_project_can_be_opened);
            }

            CloseProject();
            try
            {
                Project = projectService.Open(path);
            }
            catch (Exception)
            {
                // The application is not left without a project: a new temporary one is opened and
                // the original exception then goes on to the caller.
                CreateNewProject();
                throw;
            }
            SetProjectRepositoryOfProjectImportersAndExporters();
        }

        public void SaveProject()
        {
            projectService.SaveProject(project);
        }

        public void SaveProjectAs(string path)
        {
            projectService.SaveProjectAs(project, path);
        }

        public void CloseProject()
        {
            // Does nothing when no project is open, so CreateNewProject and OpenProject can always
            // call it first.
            if (project == null)
            {
                return;
            }

            // The property is cleared first, so ProjectClosing is raised while the project service
            // still has the project open.
            Project = null;
            projectService.Close();
        }

        /// <summary>
        /// Closes the project, deactivates the plugins and saves changed user settings.
        /// </summary>
        public void Exit()
        {
            // Does nothing when not running, so a second Exit, as the gui's close handler and its
            // Exit make, has no further effect.
            if (!IsRunning)
            {
                return;
            }

            CloseProject();

            // Disabled plugins were never activated, so IsActive leaves them out.
            foreach (var plugin in plugins.Where(p => p.IsActive))
            {
                plugin.Deactivate();
            }

            if (userSettings.IsDirty)
            {
                Settings.Default.Save();
            }

            IsRunning = false;
        }

        public string GetUserSettingsDirectoryPath()
        {
            return SettingsHelper.GetApplicationLocalUserSettingsDirectory();
        }

        public void Dispose()
        {
            // Unlike Exit, this only closes the project: plugins stay as they are and settings are
            // not saved.
            if (IsRunning)
            {
                CloseProject();
                IsRunning = false;
            }
        }

        /// <summary>
        /// The project importer and exporter read and write other project files through a
        /// repository of the same kind as the open project's; the data item service works on it.
        /// </summary>
        private void SetProjectRepositoryOfProjectImportersAndExporters()
        {
            // The as cast gives null for a repository that is not hybrid, and that null then goes
            // to the data item service and to every project importer and exporter.
            var repository = projectService.ProjectRepository as IHybridProjectRepository;
            DataItemService = new DataItemService(ModelService, repository);
            foreach (var importer in fileImporters.OfType<IProjectImporter>())
            {
                importer.HybridProjectRepository = repository;
            }
            foreach (var exporter in fileExporters.OfType<IProjectItemExporter>())
            {
                exporter.HybridProjectRepository = repository;
            }
        }

        private static void LogSystemInfo()
        {
            // Returns before walking the environment variables unless debug logging is on.
            if (!log.IsDebugEnabled)
            {
                return;
            }

            log.Debug(Resources.DalreNixApplication_LogSystemInfo_Environmental_variables_);
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
            {
                log.DebugFormat("{0} = {1}", variable.Key, variable.Value);
            }
        }

        private void InitializePlugins()
        {
            log.Info(Resources.DalreNixApplication_InitializePlugins_Searching_for_plugins____);

            foreach (var plugin in LoadPlugins<ApplicationPlugin>())
            {
                // Each plugin gets this application before anything is registered or activated.
                plugin.Application = this;
                plugins.Add(plugin);
            }

            log.InfoFormat(Resources.DalreNixApplication_InitializePlugins__0__plugin_s__were_loaded, plugins.Count);
        }

        private void RegisterPersistentAssemblies()
        {
            log.Debug(Resources.DalreNixApplication_RegisterPersistentAssemblies_Registering_assemblies_containing_persistent_data_types____);

            foreach (var plugin in plugins)
            {
                // Every plugin is added to the factory; only those that are
                // IDataAccessListenersProvider also add listeners, one call for each listener they
                // create.
                ProjectRepositoryFactory.AddPlugin(plugin);

                var listenersProvider = plugin as IDataAccessListenersProvider;
                if (listenersProvider == null)
                {
                    continue;
                }
                foreach (var listener in listenersProvider.CreateDataAccessListeners())
                {
                    ProjectRepositoryFactory.AddDataAccessListener(listener);
                }
            }
        }

        private void RegisterDataTypes()
        {
            log.Debug(Resources.DalreNixApplication_RegisterDataTypes_Registering_persistent_data_types____);

            // SelectMany keeps plugin order and, within a plugin, that plugin's own order.
            foreach (var dataItemInfo in plugins.SelectMany(p => p.GetDataItemInfos()))
            {
                log.DebugFormat(Resources.DalreNixApplication_RegisterDataTypes_Registering_data_type__0_, dataItemInfo.Name);
                dataItemInfos.Add(dataItemInfo);
            }
        }

        private void RegisterImporters()
        {
            log.Debug(Resources.DalreNixApplication_RegisterImporters_Registering_importers____);

            foreach (var importer in plugins.SelectMany(p => p.GetFileImporters()))
            {
                log.DebugFormat(Resources.DalreNixApplication_RegisterImporters_Registering_importer__0_, importer.Name);
                fileImporters.Add(importer);
            }
        }

        private void RegisterExporters()
        {
            log.Debug(Resources.DalreNixApplication_RegisterExporters_Registering_exporters____);

            foreach (var exporter in plugins.SelectMany(p => p.GetFileExporters()))
            {
                log.DebugFormat(Resources.DalreNixApplication_RegisterExporters_Registering_exporter__0_, exporter.Name);
                fileExporters.Add(exporter);
            }
        }

        private void ActivatePlugins()
        {
            foreach (var plugin in plugins)
            {
                // A disabled plugin stays loaded and keeps its registrations; it is only not
                // activated.
                if (IsPluginDisabled(plugin))
                {
                    continue;
                }

                log.DebugFormat(Resources.DalreNixApplication_ActivatePlugins_Activating_plugin__0_____, plugin.Name);
                plugin.Activate();
            }

            log.Debug(Resources.DalreNixApplication_ActivatePlugins_All_plugins_were_activated_);
        }

        private void InitializePluginResources()
        {
            // With no plugins at all Run only warns; it still finishes normally.
            if (plugins.Count == 0)
            {
                log.Warn(Resources.DalreNixApplication_InitializePluginResources_No_plugins_found__most_probably_there_is_a_configuration_problem_);
                log.Warn(Resources.DalreNixApplication_InitializePluginResources_Please_check_your_configuration_and_plugins_folder_);
                return;
            }

            // Lists only active plugins, so disabled ones are missing from this line.
            log.Info(Resources.DalreNixApplication_InitializePluginResources_DalreNix_application_started__active_plugins__ +
                     string.Join(", ", plugins.Where(p => p.IsActive).Select(p => p.Name).ToArray()));
        }
    }
}
