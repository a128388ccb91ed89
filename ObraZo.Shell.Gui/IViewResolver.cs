using System.Collections.Generic;
using ObraZo.Controls;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Finds and opens the views for data through the registered view infos.
    /// </summary>
    public interface IViewResolver
    {
        IList<ViewInfo> ViewInfos { get; }

        /// <summary>
        /// The view infos that can show the data (or the value of a data item), the default first.
        /// </summary>
        IEnumerable<ViewInfo> GetViewInfosFor(object data);

        /// <summary>
        /// Activates a view open for the data, else opens the default view (or the view of the view
        /// info given) for it; false when none can.
        /// </summary>
        bool OpenViewForData(object data, ViewInfo viewInfo = null);

        /// <summary>
        /// The open views showing the data, with (when asked) the views inside composite views.
        /// </summary>
        IList<IView> GetViewsForData(object data, bool includeChildViews);
    }
}
