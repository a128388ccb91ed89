using System;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Runs the activities of the application and tells of their status changes (the sender is
    /// the activity).
    /// </summary>
    public interface IActivityRunner
    {
        event EventHandler<ActivityStatusChangedEventArgs> ActivityStatusChanged;

        void Run(FileImportActivity activity);
    }
}
