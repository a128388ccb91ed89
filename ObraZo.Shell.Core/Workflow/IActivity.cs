using System;
using ObraZo.Utils;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Something that runs: it is initialized, then executed, and tells its status and progress.
    /// </summary>
    public interface IActivity : INameable
    {
        ActivityStatus Status { get; }

        /// <summary>
        /// The progress of the run as text (a step or a percentage).
        /// </summary>
        string ProgressText { get; }

        event EventHandler ProgressChanged;

        void Initialize();

        void Execute();
    }
}
