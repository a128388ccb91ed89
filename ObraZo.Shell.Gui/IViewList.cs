using System;
using System.Collections.Generic;
using ObraZo.Controls;
using ObraZo.Utils.Collections;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// The views shown in a part of the main window, one of them active.
    /// </summary>
    public interface IViewList : IList<IView>, INotifyCollectionChange
    {
        IView ActiveView { get; set; }

        event EventHandler ActiveViewChanged;

        IEnumerable<IView> AllViews { get; }

        void Add(IView view, ViewLocation location);

        IEnumerable<IView> GetViewsForData(object data);
    }
}
