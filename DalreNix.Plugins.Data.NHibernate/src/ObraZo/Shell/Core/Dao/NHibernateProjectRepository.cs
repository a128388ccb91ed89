using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events;
using DalreNix.Plugins.Data.NHibernate.Properties;
using DalreNix.Plugins.Data.NHibernate.UserTypes;
using NHibernate;
using NHibernate.Engine;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Extensions;
using ObraZo.Shell.Core.Services;
using ObraZo.Utils.Collections.Generic;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Keeps a project in a SQLite project file through an NHibernate session that stays open while
    /// the project is: saving writes what changed, save as moves the project (and its session) to a
    /// copy of the file. The project's data files are kept in the folder beside the file.
    /// </summary>
    public class NHibernateProjectRepository : IHybridProjectRepository
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NHibernateProjectRepository));

        private readonly NHibernateSessionProvider sessionProvider;
        private ISession session;
        private Project project;

        static NHibernateProjectRepository()
        {
            // the items exported to and imported from project files are copied as the files keep them
            FolderCloneExtensions.CopyValue = ObjectState.Copy;
        }

        public NHibernateProjectRepository(NHibernateSessionProvider sessionProvider)
        {
            this.sessionProvider = sessionProvider;
        }

        public string Path { get; private set; }

        public bool IsOpen
        {
            get { return session != null; }
        }

        public ISession Session
        {
            get { return session; }
        }

        public string ProjectDataDirectory
        {
            get { return Path != null ? Path + "_data" : null; }
        }

        public void Create(string path)
        {
            Close();
            session = sessionProvider.CreateNewDbAndOpenSessionFor(path);
            Path = path;
            SetRepositoryOfDataAccessListeners();
        }

        /// <summary>
        /// Opens the project file and loads the project in it.
        /// </summary>
        public Project Open(string path)
        {
            Close();

            ConfigurationInfo configurationInfo;
            session = sessionProvider.GetOpenSessionForExisting(path, out configurationInfo);
            Path = path;
            SetRepositoryOfDataAccessListeners();

            try
            {
                project = session.CreateCriteria(typeof(Project)).List<Project>().FirstOrDefault();
                if (project == null)
                {
                    throw new InvalidOperationException(string.Format("'{0}' holds no project", path));
                }
                ObjectState.Restore(session, project);
            }
            catch (Exception)
            {
                Close();
                throw;
            }

            if (configurationInfo.IsBackwardCompatibilityRequired)
            {
                log.Info(Resources.NHibernateProjectRepository_MigrateSession_Opening_legacy_project__The_current_project_is_automatically_converted_to_the_new_format_);
                LegacyLoaderInjector.OnAfterProjectMigrated(project);
            }

            return project;
        }

        /// <summary>
        /// Writes the project: new objects are inserted, changed ones updated, removed ones deleted.
        /// </summary>
        public void SaveOrUpdate(Project project)
        {
            ThrowIfSavedProjectIsInvalid(project);

            log.DebugFormat(Resources.NHibernateObjectRepository_SaveOrUpdate_Serializing__0_____, project);
            try
            {
                using (var transaction = session.BeginTransaction())
                {
                    session.SaveOrUpdate(project);
                    // the entities kept whole are written with the project, once all are saved
                    session.Flush();
                    ObjectState.Store(session, project);
                    transaction.Commit();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(Resources.NHibernateObjectRepository_SaveOrUpdate_Can_t_save__0___, project);
                if (e.InnerException != null)
                {
                    log.Error(Resources.NHibernateObjectRepository_SaveOrUpdate_InnerException__ + e.InnerException.Message);
                }
                throw;
            }
            this.project = project;
        }

        /// <summary>
        /// Goes on with a copy of the project file at path and writes the project there; the
        /// project's former file stays as it was last saved.
        /// </summary>
        public void SaveProjectAs(Project project, string path)
        {
            var connection = session.Disconnect();
            connection.Dispose();

            File.Copy(Path, path, true);
            Path = path;
            session.Reconnect(NHibernateSessionProvider.OpenConnection(session.SessionFactory, path));

            SaveOrUpdate(project);
        }

        public void Close()
        {
            if (session != null)
            {
                var sessionFactory = session.SessionFactory;
                try
                {
                    var connection = session.Close();
                    if (connection != null)
                    {
                        connection.Dispose();
                    }
                    session.Dispose();
                    sessionFactory.Dispose();
                }
                catch (Exception e)
                {
                    log.Error(Resources.NHibernateProjectRepository_CloseSession_Error_during_NHibernate_session_dispose, e);
                }
            }

            session = null;
            project = null;
            Path = null;
        }

        /// <summary>
        /// Nothing to do ahead: the mappings load all collections of an object with it.
        /// </summary>
        public void PreLoad<T>(params Expression<Func<T, object>>[] collectionsToPreLoad)
        {
        }

        public IHybridProjectRepository Clone()
        {
            return new NHibernateProjectRepository(sessionProvider);
        }

        public string CreateAndGetExternalDataDirectory(string targetDataDirectory)
        {
            var directory = System.IO.Path.Combine(targetDataDirectory, System.IO.Path.GetFileNameWithoutExtension(Path));
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// Writes a copy of the item (a folder's items, or the item itself) as the contents of a new
        /// project in a new project file at path; files of the items come along into its data folder.
        /// </summary>
        public void Export(IProjectItem projectItem, string path, bool copyLinkedDataIntoProject, bool clearModelOutputs)
        {
            if (Path != null && System.IO.Path.GetFullPath(path) == System.IO.Path.GetFullPath(Path))
            {
                throw new InvalidOperationException(string.Format("Unable to export to file '{0}': You cannot export to the current project.", path));
            }

            // a folder's items are exported; a kind of folder of its own (a WFD project) is an item
            var folder = projectItem != null && projectItem.GetType() == typeof(Folder) ? (Folder) projectItem : null;
            Folder exportedFolder;
            try
            {
                // an item other than a folder is copied as the item of a folder that does not take it
                // over (a list given its items raises no events)
                exportedFolder = folder != null ? folder.DeepClone() : new Folder { Items = new EventedList<IProjectItem>(new[] { projectItem }) }.DeepClone();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format("Unable to export file '{0}': An error has occurred during clone with the following message: '{1}'.", path, e.Message), e);
            }

            var exportedProject = new Project(System.IO.Path.GetFileNameWithoutExtension(path));
            foreach (var item in exportedFolder.Items.ToList())
            {
                exportedFolder.Items.Remove(item);
                exportedProject.RootFolder.Add(item);
            }

            using (var repository = new NHibernateProjectRepository(sessionProvider))
            {
                repository.Create(path);
                exportedProject.RootFolder.CopyFileBasedItems(ProjectDataDirectory, repository.ProjectDataDirectory,
                                                              repository.CreateAndGetExternalDataDirectory(repository.ProjectDataDirectory), copyLinkedDataIntoProject);
                repository.SaveOrUpdate(exportedProject);
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void ThrowIfSavedProjectIsInvalid(Project savedProject)
        {
            if (savedProject == null)
            {
                throw new ArgumentNullException("savedProject", Resources.NHibernateProjectRepository_ThrowIfSavedProjectIsInvalid_Saved_project_should_not_be_null);
            }
            if (project != null && !ReferenceEquals(project, savedProject))
            {
                throw new ArgumentException(Resources.NHibernateProjectRepository_ThrowIfSavedProjectIsInvalid_Given_project_does_not_match_project_in_repository, "savedProject");
            }
        }

        /// <summary>
        /// The data access listeners of the session work for this repository.
        /// </summary>
        private void SetRepositoryOfDataAccessListeners()
        {
            var listeners = ((ISessionImplementor) session).Listeners.GetListeners().OfType<PersistentEventListenerAdapter>().SelectMany(a => a.DataAccessListeners);
            foreach (var listener in listeners)
            {
                listener.ProjectRepository = this;
            }
        }
    }
}
