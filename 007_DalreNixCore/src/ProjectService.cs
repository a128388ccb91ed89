using System;
using System.IO;
using DalreNix.Core.Properties;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using log4net;

namespace DalreNix.Core
{
    /// <summary>
    /// Creates the application's projects in their repository and the folders beside them where
    /// the project's data files are kept.
    /// </summary>
    public class ProjectService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ProjectService));

        private readonly IProjectRepositoryFactory projectRepositoryFactory;

        public ProjectService(IProjectRepositoryFactory projectRepositoryFactory)
        {
            this.projectRepositoryFactory = projectRepositoryFactory;
        }

        public IProjectRepository ProjectRepository { get; private set; }

        /// <summary>
        /// Folder beside the project file with the project's data files.
        /// </summary>
        public string ProjectDataDirectory { get; private set; }

        /// <summary>
        /// A new empty project, stored in a new folder in the temporary folder until it is saved
        /// elsewhere.
        /// </summary>
        public Project CreateNewProjectInTemporaryFolder()
        {
            log.Info(Resources.ProjectService_CreateNewProjectInTemporaryFolder_Creating_new_empty_project_in_temporary_folder____);

            Close();

            var folder = Path.Combine(Path.Combine(Path.GetTempPath(), "DalreNix"), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Project1.dsproj");

            ProjectRepository = projectRepositoryFactory.CreateNew();
            ProjectRepository.Create(path);
            CreateWorkingDirectories(path + "_data");

            var project = new Project(Path.GetFileNameWithoutExtension(path));

            log.Info(Resources.ProjectService_CreateNewProjectInTemporaryFolder_New_empty_project_created);

            return project;
        }

        public void Close()
        {
            if (ProjectRepository == null)
            {
                return;
            }

            ProjectRepository.Dispose();
            ProjectRepository = null;
            ProjectDataDirectory = null;
        }

        private void CreateWorkingDirectories(string projectDataDirectory)
        {
            if (!Path.IsPathRooted(projectDataDirectory))
            {
                throw new ArgumentException(Resources.ProjectService_CreateWorkingDirectories_Parameter_projectDataDirectory_should_be_absolute_path, "projectDataDirectory");
            }

            if (!Directory.Exists(projectDataDirectory))
            {
                Directory.CreateDirectory(projectDataDirectory);
            }

            ProjectDataDirectory = projectDataDirectory;
        }
    }
}
