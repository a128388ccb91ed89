using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// A view made of other views (a map with its table, ...).
    /// </summary>
    public interface ICompositeView : IView
    {
        IEventedList<IView> ChildViews { get; }
    }
}
