using System;

namespace ObraZo.Controls
{
    /// <summary>
    /// What a drag and drop of a node may do.
    /// </summary>
    [Flags]
    public enum DragOperations
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4
    }
}
