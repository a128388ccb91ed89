using System;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Imports a file with an importer into a target (or as a new item, <see cref="ImportedItem"/>),
    /// passing through the activity statuses: initializing, executing, done or failed, cleaned.
    /// </summary>
    public class FileImportActivity
    {
        private ActivityStatus status;

        public FileImportActivity(IFileImporter fileImporter, string filePath, object target)
        {
            FileImporter = fileImporter;
            FilePath = filePath;
            Target = target;
        }

        public event EventHandler<ActivityStatusChangedEventArgs> StatusChanged;

        public IFileImporter FileImporter { get; private set; }

        public string FilePath { get; private set; }

        public object Target { get; private set; }

        public object ImportedItem { get; private set; }

        public ActivityStatus Status
        {
            get { return status; }
            private set
            {
                var oldStatus = status;
                status = value;
                if (StatusChanged != null)
                {
                    StatusChanged(this, new ActivityStatusChangedEventArgs(oldStatus, value));
                }
            }
        }

        /// <summary>
        /// Imports the file; an exception of the importer is passed on after the status Failed.
        /// </summary>
        public void Execute()
        {
            Status = ActivityStatus.Initializing;
            try
            {
                Status = ActivityStatus.Executing;
                ImportedItem = FileImporter.ImportItem(FilePath, Target);
                Status = ActivityStatus.Done;
            }
            catch (Exception)
            {
                Status = ActivityStatus.Failed;
                throw;
            }
            finally
            {
                Status = ActivityStatus.Cleaned;
            }
        }
    }
}
