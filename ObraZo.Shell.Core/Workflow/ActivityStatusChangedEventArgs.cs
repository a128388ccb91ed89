/*
 * Event data for an activity status change: the status left and the status entered, both fixed
 * when the arguments are created.
 */
using System;

namespace ObraZo.Shell.Core.Workflow
{
    public class ActivityStatusChangedEventArgs : EventArgs
    {
        public ActivityStatusChangedEventArgs(ActivityStatus oldStatus, ActivityStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public ActivityStatus OldStatus { get; private set; }

        public ActivityStatus NewStatus { get; private set; }
    }
}
