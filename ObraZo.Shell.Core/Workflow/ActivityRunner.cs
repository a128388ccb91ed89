/*
 * Runs activities either at once on the caller's thread or through a first-in, first-out queue.
 * The queue is drained by a single background thread, which is started by the first Enqueue and
 * ends itself once the queue is empty. Each queued activity keeps the synchronization context of
 * the thread that enqueued it, and every status, progress and completion event for that activity
 * is sent back to that context. A shared counter covers both paths, so IsRunning stays true from
 * Run or Enqueue until the activity's run has ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using log4net;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Runs activities: at once, or in the background one after the other. Status, progress and
    /// completion are raised as events (on the thread that enqueued the activity, when that thread
    /// has a synchronization context, e.g. the user interface) and written to the log.
    /// </summary>
    public class ActivityRunner : IActivityRunner
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityRunner));

        /// <summary>
        /// Pending activities, each paired with the context captured at Enqueue. The queue object
        /// is also the lock that guards worker.
        /// </summary>
        private readonly Queue<KeyValuePair<IActivity, SynchronizationContext>> queue = new Queue<KeyValuePair<IActivity, SynchronizationContext>>();
        /// <summary>
        /// The thread draining the queue, or null when none is running; it is read and written only
        /// under the queue lock.
        /// </summary>
        private Thread worker;
        /// <summary>
        /// Counts activities queued or being run, changed only through Interlocked. For example,
        /// two Enqueue calls make it 2, and it falls to 1 when the first activity has finished.
        /// </summary>
        private int running;

        public event EventHandler<ActivityStatusChangedEventArgs> ActivityStatusChanged;

        public event EventHandler ActivityProgressChanged;

        public event EventHandler<ActivityEventArgs> ActivityCompleted;

        public bool IsRunning
        {
            get { return running > 0; }
        }

        /// <summary>
        /// Executes the import on the calling thread without Initialize, without the running
        /// counter and without a completed event. The activity's own StatusChanged events are
        /// passed on only while Execute runs.
        /// </summary>
        public void Run(FileImportActivity activity)
        {
            activity.StatusChanged += ActivityOnStatusChanged;
            try
            {
                activity.Execute();
            }
            finally
            {
                // Unhooked in finally, so an Execute that throws does not leave this runner
                // subscribed to the activity.
                activity.StatusChanged -= ActivityOnStatusChanged;
            }
        }

        /// <summary>
        /// Runs the activity on the calling thread; with a null context, every event for it is
        /// raised on this thread.
        /// </summary>
        public void Run(IActivity activity)
        {
            Interlocked.Increment(ref running);
            try
            {
                RunActivity(activity, null);
            }
            finally
            {
                Interlocked.Decrement(ref running);
            }
            // Completion is raised after the decrement, so a handler sees IsRunning false when
            // this was the last activity.
            RaiseCompleted(null, activity);
        }

        /// <summary>
        /// The activity counts as running before it is queued, so IsRunning is true at once, even
        /// if the worker has not started yet.
        /// </summary>
        public void Enqueue(IActivity activity)
        {
            Interlocked.Increment(ref running);
            lock (queue)
            {
                // Captures the caller's context (null on threads without one); it is used later to
                // send this activity's events back to that thread.
                queue.Enqueue(new KeyValuePair<IActivity, SynchronizationContext>(activity, SynchronizationContext.Current));
                // The check and the thread start are under the same lock that RunQueue holds when
                // it clears worker on an empty queue, so an item is never left queued with no
                // thread to run it.
                if (worker != null)
                {
                    return;
                }
                // A background thread, so it does not keep the process alive on exit.
                worker = new Thread(RunQueue) { IsBackground = true, Name = "Activity runner" };
                worker.Start();
            }
        }

        /// <summary>
        /// Worker loop: it takes one item at a time under the lock and runs it outside the lock, so
        /// Enqueue can add items while an activity runs.
        /// </summary>
        private void RunQueue()
        {
            while (true)
            {
                KeyValuePair<IActivity, SynchronizationContext> next;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        // Clearing worker in the same locked block that found the queue empty lets
                        // the next Enqueue start a fresh thread.
                        worker = null;
                        return;
                    }
                    next = queue.Dequeue();
                }
                try
                {
                    RunActivity(next.Key, next.Value);
                }
                finally
                {
                    Interlocked.Decrement(ref running);
                }
                RaiseCompleted(next.Value, next.Key);
            }
        }

        /// <summary>
        /// Initializes and executes the activity; a failure is logged, not thrown.
        /// </summary>
        private void RunActivity(IActivity activity, SynchronizationContext context)
        {
            // Logs each progress report and forwards it to the enqueuing context. It is kept in a
            // variable so the same delegate can be removed in the finally block.
            EventHandler progressChanged = (s, e) =>
                                               {
                                                   log.InfoFormat("{0}: {1}", activity.Name, activity.ProgressText);
                                                   Raise(context, () => OnActivityProgressChanged(activity));
                                               };
            activity.ProgressChanged += progressChanged;
            var stopwatch = Stopwatch.StartNew();
            log.InfoFormat("Running {0}...", activity.Name);
            try
            {
                // Status events go None, Initializing, Executing, then Done or Failed. If
                // Initialize leaves the activity Failed, Execute is skipped.
                RaiseStatusChanged(context, activity, ActivityStatus.None, ActivityStatus.Initializing);
                activity.Initialize();
                if (activity.Status != ActivityStatus.Failed)
                {
                    RaiseStatusChanged(context, activity, ActivityStatus.Initializing, ActivityStatus.Executing);
                    activity.Execute();
                }
            }
            catch (Exception e)
            {
                // The exception is only logged; the outcome reported below comes from
                // activity.Status alone.
                log.Error(string.Format("{0} failed: {1}", activity.Name, e.Message), e);
            }
            finally
            {
                activity.ProgressChanged -= progressChanged;
            }

            // Any status other than Failed is reported as Done. For example, an activity that took
            // 2.34 s is logged as finished in 2.3 s.
            var status = activity.Status == ActivityStatus.Failed ? ActivityStatus.Failed : ActivityStatus.Done;
            if (status == ActivityStatus.Failed)
            {
                log.ErrorFormat("{0} failed after {1:0.0} s", activity.Name, stopwatch.Elapsed.TotalSeconds);
            }
            else
            {
                log.InfoFormat("{0} finished in {1:0.0} s", activity.Name, stopwatch.Elapsed.TotalSeconds);
            }
            RaiseStatusChanged(context, activity, ActivityStatus.Executing, status);
        }

        /// <summary>
        /// Raised once the activity no longer counts as running.
        /// </summary>
        private void RaiseCompleted(SynchronizationContext context, IActivity activity)
        {
            Raise(context, () =>
                               {
                                   if (ActivityCompleted != null)
                                   {
                                       ActivityCompleted(this, new ActivityEventArgs(activity));
                                   }
                               });
        }

        private void RaiseStatusChanged(SynchronizationContext context, IActivity activity, ActivityStatus oldStatus, ActivityStatus newStatus)
        {
            Raise(context, () => ActivityOnStatusChanged(activity, new ActivityStatusChangedEventArgs(oldStatus, newStatus)));
        }

        private void OnActivityProgressChanged(IActivity activity)
        {
            if (ActivityProgressChanged != null)
            {
                ActivityProgressChanged(activity, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the event on the thread of the context (and waits for it); without one, here.
        /// </summary>
        private static void Raise(SynchronizationContext context, Action raise)
        {
            // Already on the target thread, or no target at all: the event is raised directly,
            // with no call into the context.
            if (context == null || context == SynchronizationContext.Current)
            {
                raise();
                return;
            }
            // Send blocks the worker until the handler has run on the context's thread, so events
            // arrive in order and before the worker's next step.
            context.Send(s => raise(), null);
        }

        /// <summary>
        /// Passes status events on with the sender unchanged: the activity itself, whether the
        /// event is raised here or by a FileImportActivity.
        /// </summary>
        private void ActivityOnStatusChanged(object sender, ActivityStatusChangedEventArgs e)
        {
            if (ActivityStatusChanged != null)
            {
                ActivityStatusChanged(sender, e);
            }
        }
    }
}
