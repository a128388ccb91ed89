using System;

namespace ObraZo.Shell.Core.Workflow.DataItems
{
    /// <summary>
    /// What a data item is to its owner; the roles are flags and can be combined.
    /// </summary>
    [Flags]
    public enum DataItemRole
    {
        None = 0,
        Input = 1,
        Output = 2,
        Shared = 4
    }
}
