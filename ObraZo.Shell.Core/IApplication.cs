using System;
using System.Collections.Generic;
using System.Configuration;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// The running application: its plugins, the registered data types, importers and exporters,
    /// and the open project.
    /// </summary>
    public interface IApplication : IDisposable
    {
        /// <summary>
        /// Raised after a project was created or opened and set as the application's project.
        /// </summary>
        event Action<Project> ProjectOpened;

        /// <summary>
        /// Raised before the open project is closed or replaced.
        /// </summary>
        event Action<Project> ProjectClosing;

        /// <summary>
        /// Raised at the end of Run, when all plugins are active.
        /// </summary>
        event Action AfterRun;

        IList<ApplicationPlugin> Plugins { get; }

        Project Project { get; set; }

        IEnumerable<DataItemInfo> DataItemInfos { get; }

        IEnumerable<IFileImporter> FileImporters { get; }

        IEnumerable<IFileExporter> FileExporters { get; }

        /// <summary>
        /// Folder where the open project keeps its data files.
        /// </summary>
        string ProjectDataDirectory { get; }

        /// <summary>
        /// User settings of the application; a write marks them for saving.
        /// </summary>
        ApplicationSettingsBase UserSettings { get; }

        bool IsRunning { get; }

        /// <summary>
        /// Runs scripts; the scripting plugin replaces it when it is loaded.
        /// </summary>
        IScriptRunner ScriptRunner { get; set; }

        /// <summary>
        /// Runs the activities (file imports, ...) and tells of their status changes.
        /// </summary>
        Workflow.IActivityRunner ActivityRunner { get; }

        /// <summary>
        /// Finds the models holding data and the models linked to a model.
        /// </summary>
        Services.IModelService ModelService { get; }

        /// <summary>
        /// Finds the data items of the open project and the links that can be made between them.
        /// </summary>
        Services.IDataItemService DataItemService { get; }

        void Run();

        void CreateNewProject();

        /// <summary>
        /// Path of the file of the open project; a new project lives in the temporary folder until
        /// it is saved elsewhere.
        /// </summary>
        string ProjectFilePath { get; }

        /// <summary>
        /// True while the open project was never saved by the user (it lives in the temporary folder).
        /// </summary>
        bool IsProjectTemporary { get; }

        void OpenProject(string path);

        void SaveProject();

        void SaveProjectAs(string path);

        void CloseProject();

        void Exit();

        string GetUserSettingsDirectoryPath();
    }
}
