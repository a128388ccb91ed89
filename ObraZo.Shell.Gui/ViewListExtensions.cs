using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls;

namespace ObraZo.Shell.Gui
{
    public static class ViewListExtensions
    {
        /// <summary>
        /// The active view and the views inside it (when it is a composite view) that are of type
        /// T, the active view first.
        /// </summary>
        public static IEnumerable<T> GetActiveViews<T>(this IViewList viewList) where T : class
        {
            return GetViewAndChildViews(viewList.ActiveView).OfType<T>();
        }

        private static IEnumerable<IView> GetViewAndChildViews(IView view)
        {
            if (view == null)
            {
                yield break;
            }

            yield return view;

            var compositeView = view as ICompositeView;
            if (compositeView == null)
            {
                yield break;
            }

            foreach (var childView in compositeView.ChildViews.SelectMany(GetViewAndChildViews))
            {
                yield return childView;
            }
        }
    }
}
