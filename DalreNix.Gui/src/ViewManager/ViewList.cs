/*
 * Keeps the views in a list and shows each one as a tab page on the tab control that getTabControl
 * returns for its location, with the view stored in the page's Tag. Adding and removing first
 * raise CollectionChanging, which any handler can cancel. They then change the list and the tabs,
 * raise CollectionChanged and update the active view. The active view follows both direct
 * assignments, which also select the view's tab, and tab selections on every tab control this list
 * has hooked. Views that are not Windows Forms controls are shown in an element host, which is
 * remembered so their tab page can be found again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils.Collections;

namespace DalreNix.Gui.Forms.ViewManager
{
    /// <summary>
    /// Views shown as tab pages of the main window's tab controls, one tab control per location.
    /// The view of the selected tab that got focus last is the active view.
    /// </summary>
    public class ViewList : IViewList
    {
        private readonly List<IView> views = new List<IView>();
        /// <summary>
        /// Maps a view that is not a control to the element host it is shown in. GetTabPage needs
        /// this because such a view has no Parent of its own.
        /// </summary>
        private readonly Dictionary<IView, Control> hostsOfWpfViews = new Dictionary<IView, Control>();
        private readonly Func<ViewLocation, TabControl> getTabControl;
        private readonly ViewLocation defaultLocation;
        private IView activeView;

        public event NotifyCollectionChangingEventHandler CollectionChanging;
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler ActiveViewChanged;

        public ViewList(Func<ViewLocation, TabControl> getTabControl, ViewLocation defaultLocation)
        {
            this.getTabControl = getTabControl;
            this.defaultLocation = defaultLocation;
        }

        public bool SkipChildItemEventBubbling { get; set; }

        public IView ActiveView
        {
            get { return activeView; }
            set
            {
                // A view that is not in the list is ignored, so the active view is always null or
                // a listed view.
                if (value != null && !views.Contains(value))
                {
                    return;
                }
                var tabPage = value != null ? GetTabPage(value) : null;
                // The tab is selected even when the view is already active, so assigning it again
                // brings its tab to the front. If the selection changes, the SelectedIndexChanged
                // handler re-enters this setter and makes the view active there. The outer call
                // then finds activeView equal and returns, so ActiveViewChanged is raised once.
                if (tabPage != null && tabPage.Parent != null)
                {
                    ((TabControl) tabPage.Parent).SelectedTab = tabPage;
                }
                if (activeView == value)
                {
                    return;
                }
                activeView = value;
                if (ActiveViewChanged != null)
                {
                    ActiveViewChanged(this, EventArgs.Empty);
                }
            }
        }

        public IEnumerable<IView> AllViews
        {
            get { return views; }
        }

        public void Add(IView view)
        {
            Add(view, defaultLocation);
        }

        public void Add(IView view, ViewLocation location)
        {
            // Handlers of CollectionChanging can cancel the add. The index they get is the
            // position at the end of the list that the view will take.
            if (!FireCollectionChanging(NotifyCollectionChangeAction.Add, view, views.Count))
            {
                return;
            }

            // A view that is not a Control is taken to be a WPF element and placed in a host.
            var control = view as Control ?? HostWpfView(view);
            control.Dock = DockStyle.Fill;
            var tabPage = new TabPage(view.Text) { Tag = view };
            tabPage.Controls.Add(control);

            var tabControl = getTabControl(location);
            // The tab control's Tag marks that its SelectedIndexChanged is already handled. A tab
            // control used by several views or locations is therefore hooked only once.
            if (!Equals(tabControl.Tag, true))
            {
                tabControl.SelectedIndexChanged += TabControlSelectedIndexChanged;
                tabControl.Tag = true;
            }
            // Any SelectedIndexChanged raised by adding the page finds the view not yet listed,
            // and the handler ignores it. ActiveView is set below in any case.
            tabControl.TabPages.Add(tabPage);
            views.Add(view);

            FireCollectionChanged(NotifyCollectionChangeAction.Add, view, views.Count - 1);
            // Every added view becomes the active one, and its tab is selected.
            ActiveView = view;
        }

        public bool Remove(IView view)
        {
            var index = views.IndexOf(view);
            // Unknown views and cancelled removals return false without touching any tab.
            if (index < 0 || !FireCollectionChanging(NotifyCollectionChangeAction.Remove, view, index))
            {
                return false;
            }

            // The tab page is found before the view leaves hostsOfWpfViews, since a hosted view's
            // page is reached through its host.
            var tabPage = GetTabPage(view);
            views.Remove(view);
            hostsOfWpfViews.Remove(view);
            if (tabPage != null)
            {
                // The view's control is taken off the page before the page is disposed. Disposing
                // a control disposes its children, so without this the view would be disposed
                // along with the page.
                tabPage.Controls.Clear();
                if (tabPage.Parent != null)
                {
                    tabPage.Parent.Controls.Remove(tabPage);
                }
                tabPage.Dispose();
            }

            FireCollectionChanged(NotifyCollectionChangeAction.Remove, view, index);
            if (activeView == view)
            {
                // When the active view is removed, the last remaining view in the list becomes
                // active, or null when none is left.
                ActiveView = views.LastOrDefault();
            }
            return true;
        }

        /// <summary>
        /// The views showing the data, or the value of the data item.
        /// </summary>
        public IEnumerable<IView> GetViewsForData(object data)
        {
            var dataItem = data as IDataItem;
            // Views whose Data is null never match. For a data item, views showing either the item
            // itself or its Value match. The result is copied into a new list.
            return views.Where(v => v.Data != null && (Equals(v.Data, data) || dataItem != null && Equals(v.Data, dataItem.Value))).ToList();
        }

        public void Clear()
        {
            // Iterates over a copy because Remove changes the list. A view whose removal is
            // cancelled stays.
            foreach (var view in views.ToList())
            {
                Remove(view);
            }
        }

        public bool Contains(IView item)
        {
            return views.Contains(item);
        }

        public void CopyTo(IView[] array, int arrayIndex)
        {
            views.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return views.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(IView item)
        {
            return views.IndexOf(item);
        }

        public void Insert(int index, IView item)
        {
            // The index is ignored: the view is appended at the default location, exactly as Add
            // does.
            Add(item);
        }

        public void RemoveAt(int index)
        {
            Remove(views[index]);
        }

        public IView this[int index]
        {
            get { return views[index]; }
            // Replacing a view by index is not supported.
            set { throw new NotSupportedException(); }
        }

        public IEnumerator<IView> GetEnumerator()
        {
            return views.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private TabPage GetTabPage(IView view)
        {
            Control host;
            // A control view's parent is its tab page. Any other view is reached through its
            // element host.
            var control = view as Control ?? (hostsOfWpfViews.TryGetValue(view, out host) ? host : null);
            return control != null ? control.Parent as TabPage : null;
        }

        /// <summary>
        /// A view that is a WPF element is shown in an element host. Kept out of the callers (no
        /// inlining), so WPF is only loaded for such views (Mono has none).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control HostWpfView(IView view)
        {
            // The cast requires a view that is not a Control to be a WPF UIElement.
            var host = new System.Windows.Forms.Integration.ElementHost { Child = (System.Windows.UIElement) view };
            hostsOfWpfViews[view] = host;
            return host;
        }

        private void TabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            var tabControl = (TabControl) sender;
            // Pages not created by this list, and views already removed, leave the active view
            // unchanged.
            if (tabControl.SelectedTab != null && views.Contains(tabControl.SelectedTab.Tag as IView))
            {
                ActiveView = (IView) tabControl.SelectedTab.Tag;
            }
        }

        private bool FireCollectionChanging(NotifyCollectionChangeAction action, IView view, int index)
        {
            if (CollectionChanging == null)
            {
                return true;
            }
            var args = new NotifyCollectionChangingEventArgs(action, view, index, -1);
            CollectionChanging(this, args);
            // Any handler that sets Cancel stops the add or remove.
            return !args.Cancel;
        }

        private void FireCollectionChanged(NotifyCollectionChangeAction action, IView view, int index)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangingEventArgs(action, view, index, -1));
            }
        }
    }
}
