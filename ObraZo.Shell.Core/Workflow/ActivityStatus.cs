namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Where an activity is in its run: initializing, executing, done or failed, and cleaned
    /// afterwards.
    /// </summary>
    public enum ActivityStatus
    {
        None,
        Initializing,
        Executing,
        Done,
        Failed,
        Cleaned
    }
}
