using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using ObraZo.Utils.Collections;

namespace ObraZo.Utils.Threading
{
    /// <summary>
    /// Event handler that calls its handler some time (Delay) after the last event came in, so a
    /// burst of events (e.g. many collection changes) is handled at once: all events in turn, or
    /// only the last one (FireLastEventOnly). With a SynchronizingObject (a control) the handler
    /// runs on its thread. It is subscribed to an event as if it were a delegate.
    /// </summary>
    public class DelayedEventHandler<TEventArgs> : IDisposable where TEventArgs : EventArgs
    {
        private readonly EventHandler<TEventArgs> handler;
        private readonly Timer timer;
        private readonly Queue<KeyValuePair<object, TEventArgs>> events = new Queue<KeyValuePair<object, TEventArgs>>();
        private bool enabled = true;

        public DelayedEventHandler(EventHandler<TEventArgs> handler)
        {
            this.handler = handler;
            timer = new Timer { AutoReset = false, Interval = 100 };
            timer.Elapsed += TimerElapsed;
        }

        /// <summary>
        /// Time in milliseconds the handler waits after the last event.
        /// </summary>
        public int Delay
        {
            get { return (int) timer.Interval; }
            set { timer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// Only the last of the events that came in while waiting is handed to the handler.
        /// </summary>
        public bool FireLastEventOnly { get; set; }

        /// <summary>
        /// Object on whose thread the handler runs (a control); none: the timer's thread.
        /// </summary>
        public ISynchronizeInvoke SynchronizingObject { get; set; }

        /// <summary>
        /// When disabled, events are ignored and waiting events are dropped.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (!enabled)
                {
                    lock (events)
                    {
                        timer.Stop();
                        events.Clear();
                    }
                }
            }
        }

        public void Dispose()
        {
            Enabled = false;
            timer.Dispose();
        }

        private void OnEvent(object sender, TEventArgs e)
        {
            if (!enabled)
            {
                return;
            }
            lock (events)
            {
                if (FireLastEventOnly)
                {
                    events.Clear();
                }
                events.Enqueue(new KeyValuePair<object, TEventArgs>(sender, e));
                timer.Stop();
                timer.Start();
            }
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            var synchronizingObject = SynchronizingObject;
            if (synchronizingObject != null && synchronizingObject.InvokeRequired)
            {
                try
                {
                    synchronizingObject.BeginInvoke(new Action(FireEvents), new object[0]);
                }
                catch (InvalidOperationException)
                {
                    // the control is gone (disposed) before the events could be handled
                }
                return;
            }
            FireEvents();
        }

        private void FireEvents()
        {
            KeyValuePair<object, TEventArgs>[] waitingEvents;
            lock (events)
            {
                waitingEvents = events.ToArray();
                events.Clear();
            }
            foreach (var waitingEvent in waitingEvents)
            {
                if (!enabled)
                {
                    return;
                }
                handler(waitingEvent.Key, waitingEvent.Value);
            }
        }

        // The delegates handed out are kept, so unsubscribing (-=) removes the one subscribed.
        private EventHandler eventHandler;
        private NotifyCollectionChangedEventHandler collectionChangedEventHandler;
        private NotifyCollectionChangingEventHandler collectionChangingEventHandler;
        private PropertyChangedEventHandler propertyChangedEventHandler;

        public static implicit operator EventHandler<TEventArgs>(DelayedEventHandler<TEventArgs> delayedEventHandler)
        {
            return delayedEventHandler.OnEvent;
        }

        public static implicit operator EventHandler(DelayedEventHandler<TEventArgs> delayedEventHandler)
        {
            return delayedEventHandler.eventHandler ??
                   (delayedEventHandler.eventHandler = (sender, e) => delayedEventHandler.OnEvent(sender, (TEventArgs) e));
        }

        public static implicit operator NotifyCollectionChangedEventHandler(DelayedEventHandler<TEventArgs> delayedEventHandler)
        {
            return delayedEventHandler.collectionChangedEventHandler ??
                   (delayedEventHandler.collectionChangedEventHandler = (sender, e) => delayedEventHandler.OnEvent(sender, (TEventArgs) (EventArgs) e));
        }

        public static implicit operator NotifyCollectionChangingEventHandler(DelayedEventHandler<TEventArgs> delayedEventHandler)
        {
            return delayedEventHandler.collectionChangingEventHandler ??
                   (delayedEventHandler.collectionChangingEventHandler = (sender, e) => delayedEventHandler.OnEvent(sender, (TEventArgs) (EventArgs) e));
        }

        public static implicit operator PropertyChangedEventHandler(DelayedEventHandler<TEventArgs> delayedEventHandler)
        {
            return delayedEventHandler.propertyChangedEventHandler ??
                   (delayedEventHandler.propertyChangedEventHandler = (sender, e) => delayedEventHandler.OnEvent(sender, (TEventArgs) (EventArgs) e));
        }
    }
}
