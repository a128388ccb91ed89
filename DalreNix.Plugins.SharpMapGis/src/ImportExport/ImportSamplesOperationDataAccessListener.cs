using System;
using System.IO;
using log4net;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Services;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Keeps the sample files of the import samples operations with the project: when such an
    /// operation is saved, its file is copied into the project's data folder (when it is elsewhere)
    /// and the operation points at the copy.
    /// </summary>
    public class ImportSamplesOperationDataAccessListener : DataAccessListenerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ImportSamplesOperationDataAccessListener));

        public override bool OnPreInsert(object entity, object[] state, string[] propertyNames)
        {
            MoveFileToProject(entity, state, propertyNames);
            return false;
        }

        public override bool OnPreUpdate(object entity, object[] state, string[] propertyNames)
        {
            MoveFileToProject(entity, state, propertyNames);
            return false;
        }

        /// <summary>
        /// The file of an operation saved in the data folder of the project's former file (saved as
        /// another file since) is the one of that name in the data folder of the project.
        /// </summary>
        public override void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
            var operation = entity as ImportSamplesOperation;
            var repository = ProjectRepository as IHybridProjectRepository;
            if (operation == null || repository == null || string.IsNullOrEmpty(repository.ProjectDataDirectory) ||
                string.IsNullOrEmpty(operation.FilePath) || File.Exists(operation.FilePath))
            {
                return;
            }

            var pathInProject = Path.Combine(repository.ProjectDataDirectory, Path.GetFileName(operation.FilePath));
            if (File.Exists(pathInProject))
            {
                operation.FilePath = pathInProject;
            }
        }

        public override object Clone()
        {
            return new ImportSamplesOperationDataAccessListener { ProjectRepository = ProjectRepository };
        }

        private void MoveFileToProject(object entity, object[] state, string[] propertyNames)
        {
            var operation = entity as ImportSamplesOperation;
            var repository = ProjectRepository as IHybridProjectRepository;
            if (operation == null || repository == null || string.IsNullOrEmpty(repository.ProjectDataDirectory) ||
                string.IsNullOrEmpty(operation.FilePath) || !File.Exists(operation.FilePath))
            {
                return;
            }

            var dataDirectory = Path.GetFullPath(repository.ProjectDataDirectory);
            var fileDirectory = Path.GetDirectoryName(Path.GetFullPath(operation.FilePath));
            if (string.Equals(fileDirectory, dataDirectory, StringComparison.Ordinal))
            {
                return;
            }

            Directory.CreateDirectory(dataDirectory);
            operation.SwitchToDirectory(dataDirectory);
            Log.InfoFormat("Samples of {0} copied into the project: {1}", operation.Name, operation.FilePath);

            var index = Array.IndexOf(propertyNames, "FilePath");
            if (index >= 0)
            {
                state[index] = operation.FilePath;
            }
        }
    }
}
