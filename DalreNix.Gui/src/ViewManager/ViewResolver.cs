using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using log4net;

namespace DalreNix.Gui.Forms.ViewManager
{
    /// <summary>
    /// Opens the document views of data through the view infos of the gui plugins. A data item
    /// without a view of its own is shown through its value.
    /// </summary>
    public class ViewResolver : IViewResolver
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ViewResolver));

        private readonly IViewList viewList;
        private readonly List<ViewInfo> viewInfos = new List<ViewInfo>();

        public ViewResolver(IViewList viewList)
        {
            this.viewList = viewList;
        }

        public IList<ViewInfo> ViewInfos
        {
            get { return viewInfos; }
        }

        /// <summary>
        /// The view infos that take the data, the default first.
        /// </summary>
        public IEnumerable<ViewInfo> GetViewInfosFor(object data)
        {
            var viewData = GetViewData(data);
            var candidates = viewData == null ? new List<ViewInfo>() : viewInfos.Where(vi => IsViewInfoFor(vi, viewData)).ToList();
            // the default: the first for the most specific data type
            var defaultViewInfo = candidates.FirstOrDefault(vi => !candidates.Any(o => o.DataType != vi.DataType && vi.DataType.IsAssignableFrom(o.DataType)));
            return candidates.OrderBy(vi => vi == defaultViewInfo ? 0 : 1).ToList();
        }

        public bool OpenViewForData(object data, ViewInfo viewInfo = null)
        {
            viewInfo = viewInfo ?? GetViewInfosFor(data).FirstOrDefault();
            // a view open for the data through that view info (or made without one)
            var openView = viewList.GetViewsForData(data).FirstOrDefault(v => v.ViewInfo == null || v.ViewInfo == viewInfo);
            if (openView != null)
            {
                viewList.ActiveView = openView;
                return true;
            }

            if (viewInfo == null)
            {
                return false;
            }

            var viewData = GetViewData(data);
            var view = (IView) Activator.CreateInstance(viewInfo.ViewType);
            view.Data = viewData;
            view.ViewInfo = viewInfo;
            view.Text = viewInfo.GetViewName != null ? viewInfo.GetViewName(view, viewData) : data.ToString();
            if (view.Image == null)
            {
                view.Image = viewInfo.Image;
            }
            if (viewInfo.AfterCreate != null)
            {
                viewInfo.AfterCreate(view, viewData);
            }

            log.DebugFormat("Opening {0} for {1}", viewInfo.ViewType.Name, data);
            viewList.Add(view);
            viewList.ActiveView = view;
            return true;
        }

        public IList<IView> GetViewsForData(object data, bool includeChildViews)
        {
            var views = viewList.AllViews.ToList();
            if (includeChildViews)
            {
                views.AddRange(views.OfType<ICompositeView>().SelectMany(v => v.ChildViews).ToList());
            }
            return views.Where(v => Equals(v.Data, data)).ToList();
        }

        /// <summary>
        /// The data, or the value of a data item when no view info takes the data item itself.
        /// </summary>
        private object GetViewData(object data)
        {
            var dataItem = data as IDataItem;
            if (dataItem != null && !viewInfos.Any(vi => IsViewInfoFor(vi, data)))
            {
                return dataItem.Value;
            }
            return data;
        }

        private static bool IsViewInfoFor(ViewInfo viewInfo, object data)
        {
            return viewInfo.DataType != null && viewInfo.DataType.IsInstanceOfType(data) &&
                   (viewInfo.AdditionalDataCheck == null || viewInfo.AdditionalDataCheck(data));
        }
    }
}
