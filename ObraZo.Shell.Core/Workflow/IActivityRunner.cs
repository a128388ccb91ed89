using System;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Runs activities (file imports, models) and tells about their status and progress.
    /// </summary>
    public interface IActivityRunner
    {
        event EventHandler<ActivityStatusChangedEventArgs> ActivityStatusChanged;

        /// <summary>
        /// The progress (text) of a running activity changed; the sender is the activity.
        /// </summary>
        event EventHandler ActivityProgressChanged;

        /// <summary>
        /// An activity run ended (done or failed).
        /// </summary>
        event EventHandler<ActivityEventArgs> ActivityCompleted;

        /// <summary>
        /// An activity is running or waiting to run.
        /// </summary>
        bool IsRunning { get; }

        void Run(FileImportActivity activity);

        /// <summary>
        /// Runs the activity (initialize, execute) and waits for it.
        /// </summary>
        void Run(IActivity activity);

        /// <summary>
        /// Runs the activity in the background, after the activities enqueued before it.
        /// </summary>
        void Enqueue(IActivity activity);
    }
}
