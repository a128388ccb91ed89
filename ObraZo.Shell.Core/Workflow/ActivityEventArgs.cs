using System;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// An activity that the activity runner ran (or is running).
    /// </summary>
    public class ActivityEventArgs : EventArgs
    {
        public ActivityEventArgs(IActivity activity)
        {
            Activity = activity;
        }

        public IActivity Activity { get; private set; }
    }
}
