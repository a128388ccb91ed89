using System;

namespace ObraZo.Controls
{
    /// <summary>
    /// Settings of a view for its data, kept with the project so the view opens again as it was.
    /// </summary>
    public interface IViewContext
    {
        object Data { get; set; }

        Type ViewType { get; }
    }
}
