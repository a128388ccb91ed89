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
        /// True for a new project kept in the temporary folder until it is saved elsewhere.
        /// </summary>
        public bool IsTemporary { get; private set; }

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
            CreateWorkingDirectories(GetDataDirectory(path));

            var project = new Project(Path.GetFileNameWithoutExtension(path));
            IsTemporary = true;

            log.Info(Resources.ProjectService_CreateNewProjectInTemporaryFolder_New_empty_project_created);

            return project;
        }

        /// <summary>
        /// Opens the project in the project file at path, with its data folder beside it.
        /// </summary>
        public Project Open(string path)
        {
            log.InfoFormat(Resources.ProjectService_Open_Loading_project__0_____, path);

            Close();

            var repository = projectRepositoryFactory.CreateNew();
            try
            {
                var project = repository.Open(path);
                ProjectRepository = repository;
                CreateWorkingDirectories(GetDataDirectory(Path.GetFullPath(path)));
                IsTemporary = false;
                return project;
            }
            catch (Exception)
            {
                log.ErrorFormat(Resources.ProjectService_Open_Stopped_loading_project__0_, path);
                repository.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Writes the project to its project file.
        /// </summary>
        public void SaveProject(Project project)
        {
            ProjectRepository.SaveOrUpdate(project);
            log.InfoFormat(Resources.ProjectService_FireProjectSaved_Project__0__saved, project.Name);
        }

        /// <summary>
        /// Writes the project to a new project file at path, named after the file, with a copy of
        /// its data folder; the project lives there from now on. A new project's temporary file
        /// and folder are deleted.
        /// </summary>
        public void SaveProjectAs(Project project, string path)
        {
            path = Path.GetFullPath(path);
            log.InfoFormat(Resources.ProjectService_FireProjectSaving_Saving_project__0__as__1_, project.Name, path);

            var oldPath = ProjectRepository.Path;
            var oldDataDirectory = ProjectDataDirectory;
            var wasTemporary = IsTemporary;

            // the data folder is copied first: the project is written to the new file with it
            var dataDirectory = GetDataDirectory(path);
            if (oldDataDirectory != null && Directory.Exists(oldDataDirectory) && oldDataDirectory != dataDirectory)
            {
                CopyDirectory(oldDataDirectory, dataDirectory);
            }

            project.Name = Path.GetFileNameWithoutExtension(path);
            ProjectRepository.SaveProjectAs(project, path);
            CreateWorkingDirectories(dataDirectory);
            IsTemporary = false;

            if (wasTemporary && oldPath != null && oldPath != path)
            {
                try
                {
                    File.Delete(oldPath);
                    Directory.Delete(Path.GetDirectoryName(oldPath), true);
                }
                catch (Exception e)
                {
                    log.WarnFormat(Resources.ProjectService_SaveProjectAs_Error_during_delete_of_old_project_file_and_directory__skipping____, oldPath, e.Message);
                }
            }

            log.InfoFormat(Resources.ProjectService_FireProjectSaved_Project__0__saved, project.Name);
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
            IsTemporary = false;
        }

        private static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            Directory.CreateDirectory(targetDirectory);
            foreach (var file in Directory.GetFiles(sourceDirectory))
            {
                File.Copy(file, Path.Combine(targetDirectory, Path.GetFileName(file)), true);
            }
            foreach (var directory in Directory.GetDirectories(sourceDirectory))
            {
                CopyDirectory(directory, Path.Combine(targetDirectory, Path.GetFileName(directory)));
            }
        }

        private static string GetDataDirectory(string projectPath)
        {
            return projectPath + "_data";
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
