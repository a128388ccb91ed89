/*
 * Shows in a status strip what the activity runner reports. Its three events may arrive on another
 * thread, so every change goes through Show, which moves onto the control's thread before it sets
 * the label text and the progress bar's visibility.
 */
using System;
using System.Windows.Forms;
using ObraZo.Shell.Core.Workflow;

namespace DalreNix.Gui.Forms.MainWindow
{
    /// <summary>
    /// Status bar of the main window: the activity (e.g. a model) the activity runner runs, its
    /// status and progress, and how the last run ended.
    /// </summary>
    public class ActivityStatusStrip : StatusStrip
    {
        private readonly IActivityRunner activityRunner;
        private readonly ToolStripStatusLabel statusLabel;
        private readonly ToolStripProgressBar progressBar;

        public ActivityStatusStrip(IActivityRunner activityRunner)
        {
            this.activityRunner = activityRunner;
            statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            // Marquee style: the bar shows only that something is running, not how far it has got.
            progressBar = new ToolStripProgressBar { Style = ProgressBarStyle.Marquee, Visible = false };
            Items.Add(statusLabel);
            Items.Add(progressBar);

            activityRunner.ActivityStatusChanged += ActivityRunnerActivityStatusChanged;
            activityRunner.ActivityProgressChanged += ActivityRunnerActivityProgressChanged;
            activityRunner.ActivityCompleted += ActivityRunnerActivityCompleted;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing removes the runner's hold on this strip through these handlers.
                activityRunner.ActivityStatusChanged -= ActivityRunnerActivityStatusChanged;
                activityRunner.ActivityProgressChanged -= ActivityRunnerActivityProgressChanged;
                activityRunner.ActivityCompleted -= ActivityRunnerActivityCompleted;
            }
            base.Dispose(disposing);
        }

        private void ActivityRunnerActivityStatusChanged(object sender, ActivityStatusChangedEventArgs e)
        {
            var activity = sender as IActivity;
            // Only the start of an activity is shown, e.g. 'Name: Executing'; other statuses, and
            // senders that are not activities, are ignored.
            if (activity != null && (e.NewStatus == ActivityStatus.Initializing || e.NewStatus == ActivityStatus.Executing))
            {
                Show(activity.Name + ": " + e.NewStatus, true);
            }
        }

        private void ActivityRunnerActivityProgressChanged(object sender, EventArgs e)
        {
            var activity = (IActivity) sender;
            Show(activity.Name + ": " + activity.ProgressText, true);
        }

        private void ActivityRunnerActivityCompleted(object sender, ActivityEventArgs e)
        {
            // Any end other than Failed shows Done; the bar stays visible while the runner still
            // has other work, e.g. 'A: Done' while B is still running.
            Show(e.Activity.Name + ": " + (e.Activity.Status == ActivityStatus.Failed ? ActivityStatus.Failed : ActivityStatus.Done), activityRunner.IsRunning);
        }

        private void Show(string text, bool running)
        {
            // Checked first: a disposed strip neither updates nor posts to its thread.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke posts the same call to the control's thread and returns at once, so
                // the runner's thread does not wait for the ui.
                BeginInvoke(new Action<string, bool>(Show), text, running);
                return;
            }
            statusLabel.Text = text;
            progressBar.Visible = running;
        }
    }
}
