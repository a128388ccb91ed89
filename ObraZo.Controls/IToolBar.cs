using System;
using System.Collections.Generic;

namespace ObraZo.Controls
{
    /// <summary>
    /// A toolbar of the older generation (plugin XML).
    /// </summary>
    public interface IToolBar : IMenuItemCollection<IMenuItem>, IDisposable
    {
        string Name { get; set; }

        /// <summary>
        /// The view types for which the toolbar is shown; empty for all views.
        /// </summary>
        IList<Type> ActiveForViews { get; }
    }

    /// <summary>
    /// The toolbars of the main window; names of toolbars and items are unique.
    /// </summary>
    public interface IToolBarManager : IList<IToolBar>
    {
        /// <summary>
        /// Registers usage of a name; false when it was registered already.
        /// </summary>
        bool RegisterName(string name);
    }
}
