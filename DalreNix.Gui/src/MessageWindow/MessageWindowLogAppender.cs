/*
 * Keeps log events in a static list until a message window is set, then hands them all to it. One
 * lock guards both the window and the list, so events appended while the window is being set are
 * neither lost nor handled twice.
 */
using System.Collections.Generic;
using log4net.Appender;
using log4net.Core;

namespace DalreNix.Gui.Forms.MessageWindow
{
    /// <summary>
    /// log4net appender that shows the messages in the message window; messages logged before the
    /// window is there are kept and shown when it comes.
    /// </summary>
    public class MessageWindowLogAppender : AppenderSkeleton
    {
        private static readonly object messagesLock = new object();
        private static readonly List<LoggingEvent> pendingMessages = new List<LoggingEvent>();
        /// <summary>
        /// Static: every instance of the appender shares this window and the pending list.
        /// </summary>
        private static MessageWindow messageWindow;

        public static MessageWindow MessageWindow
        {
            get { return messageWindow; }
            set
            {
                lock (messagesLock)
                {
                    messageWindow = value;
                    if (messageWindow == null)
                    {
                        // Setting null only detaches the window; later events are kept as pending
                        // again.
                        return;
                    }
                    foreach (var loggingEvent in pendingMessages)
                    {
                        messageWindow.AddMessage(loggingEvent);
                    }
                    pendingMessages.Clear();
                }
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            lock (messagesLock)
            {
                // A disposed window counts as missing, so its events wait for the next window.
                if (messageWindow != null && !messageWindow.IsDisposed)
                {
                    messageWindow.AddMessage(loggingEvent);
                }
                else
                {
                    pendingMessages.Add(loggingEvent);
                }
            }
        }
    }
}
