using System;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Runs activities where it is called, passing their status changes on.
    /// </summary>
    public class ActivityRunner : IActivityRunner
    {
        public event EventHandler<ActivityStatusChangedEventArgs> ActivityStatusChanged;

        public void Run(FileImportActivity activity)
        {
            activity.StatusChanged += ActivityOnStatusChanged;
            try
            {
                activity.Execute();
            }
            finally
            {
                activity.StatusChanged -= ActivityOnStatusChanged;
            }
        }

        private void ActivityOnStatusChanged(object sender, ActivityStatusChangedEventArgs e)
        {
            if (ActivityStatusChanged != null)
            {
                ActivityStatusChanged(sender, e);
            }
        }
    }
}
