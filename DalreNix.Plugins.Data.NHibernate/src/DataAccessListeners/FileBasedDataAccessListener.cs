/*
 * Stores the Path of IFileBased entities relative to the project data directory and makes it
 * absolute again after loading. Before insert and update, the relative path is written only into
 * NHibernate's state array. The database therefore gets the relative path while the entity in
 * memory keeps its absolute one. Nothing happens unless the project repository is an
 * IHybridProjectRepository with a data directory.
 */
using System;
using System.IO;
using DalreNix.Plugins.Data.NHibernate.Properties;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Services;
using ObraZo.Utils.IO;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.DataAccessListeners
{
    /// <summary>
    /// Objects kept in a file (IFileBased) store the path of a file in the project's data folder
    /// relative to that folder, so the project can be saved elsewhere with its data folder; the
    /// path is made whole again when they are loaded.
    /// </summary>
    public class FileBasedDataAccessListener : DataAccessListenerBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FileBasedDataAccessListener));

        private const string PathPropertyName = "Path";

        public override bool OnPreInsert(object entity, object[] state, string[] propertyNames)
        {
            MakePathRelative(entity, state, propertyNames);
            // False lets the insert go on; the same holds for updates.
            return false;
        }

        public override bool OnPreUpdate(object entity, object[] state, string[] propertyNames)
        {
            MakePathRelative(entity, state, propertyNames);
            return false;
        }

        public override void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
            var fileBased = entity as IFileBased;
            var dataDirectory = GetProjectDataDirectory();
            // Empty or already absolute paths, such as files kept outside the data directory, are
            // left as loaded.
            if (fileBased == null || dataDirectory == null || string.IsNullOrEmpty(fileBased.Path) || Path.IsPathRooted(fileBased.Path))
            {
                return;
            }

            fileBased.Path = Path.Combine(dataDirectory, fileBased.Path);
            // A missing file only logs a warning, and the combined path is kept.
            if (!File.Exists(fileBased.Path) && !Directory.Exists(fileBased.Path))
            {
                log.Warn(Resources.FileBasedDataAccessListener_AfterPersist_Can_t_open_file__ + fileBased.Path);
            }
        }

        public override object Clone()
        {
            // The copy shares the same project repository.
            return new FileBasedDataAccessListener { ProjectRepository = ProjectRepository };
        }

        private void MakePathRelative(object entity, object[] state, string[] propertyNames)
        {
            var dataDirectory = GetProjectDataDirectory();
            // The index is -1 when the entity has no property named Path, which ends the method.
            var index = Array.IndexOf(propertyNames, PathPropertyName);
            if (!(entity is IFileBased) || dataDirectory == null || index < 0)
            {
                return;
            }

            var path = state[index] as string;
            // The appended separator keeps a sibling folder from matching. With data directory
            // C:\p\data, the path C:\p\data2\a.nc does not start with C:\p\data\, while
            // C:\p\data\grids\a.nc becomes grids\a.nc.
            var directory = Path.GetFullPath(dataDirectory) + Path.DirectorySeparatorChar;
            // Relative paths and paths outside the data directory are stored as they are.
            if (path != null && Path.IsPathRooted(path) && Path.GetFullPath(path).StartsWith(directory))
            {
                state[index] = Path.GetFullPath(path).Substring(directory.Length);
            }
        }

        private string GetProjectDataDirectory()
        {
            var repository = ProjectRepository as IHybridProjectRepository;
            return repository != null ? repository.ProjectDataDirectory : null;
        }
    }
}
