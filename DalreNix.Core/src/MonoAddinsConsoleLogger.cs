/*
 * Adapts the Mono.Addins progress callbacks to log4net: messages and log lines go to debug,
 * warnings to warn, and errors to error with their exception attached, while progress and cancel
 * requests are ignored.
 */
using System;
using DalreNix.Core.Properties;
using log4net;
using Mono.Addins;

namespace DalreNix.Core
{
    /// <summary>
    /// Passes the messages of the Mono.Addins plugin scan on to the log.
    /// </summary>
    internal class MonoAddinsConsoleLogger : IProgressStatus
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MonoAddinsConsoleLogger));

        public void SetMessage(string msg)
        {
            log.Debug(msg);
        }

        public void SetProgress(double progress)
        {
        }

        public void Log(string msg)
        {
            log.Debug(msg);
        }

        public void ReportWarning(string message)
        {
            log.WarnFormat(Resources.MonoAddinsConsoleLogger_ReportWarning_Warning___, ": " + message);
        }

        public void ReportError(string message, Exception exception)
        {
            log.Error(string.Format(Resources.MonoAddinsConsoleLogger_ReportError_Error___, ": " + message), exception);
        }

        public void Cancel()
        {
        }

        /// <summary>
        /// Fixed values: a log level of 1 and a scan that never reports itself canceled.
        /// </summary>
        public int LogLevel
        {
            get { return 1; }
        }

        public bool IsCanceled
        {
            get { return false; }
        }
    }
}
