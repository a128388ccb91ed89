/*
 * Finds the map view the user is working in. It starts from a given view, or from the active
 * document view when none is passed. It then walks that view and, depth first, the child views of
 * every composite view, and returns the first MapView it meets. A MapView is yielded before its
 * own children, so an outer map view wins over nested ones.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    public static class GuiMapViewExtensions
    {
        /// <summary>
        /// Gets the focused map view.
        /// </summary>
        /// <param name="gui">The gui.</param>
        /// <returns>MapView</returns>
        public static MapView GetFocusedMapView(this IGui gui, IView view = null)
        {
            // A null gui or missing document views give null instead of an exception.
            if (gui == null || gui.DocumentViews == null)
            {
                return null;
            }
            var element = view ?? gui.DocumentViews.ActiveView;
            return GetMapViews(element).FirstOrDefault();
        }

        /// <summary>
        /// Lazy recursive iterator: because the caller takes FirstOrDefault, the walk stops at the
        /// first match. A null view yields nothing, since both casts fail.
        /// </summary>
        private static IEnumerable<MapView> GetMapViews(IView view)
        {
            var mapView = view as MapView;
            if (mapView != null)
            {
                yield return mapView;
            }
            var compositeView = view as ICompositeView;
            if (compositeView != null)
            {
                foreach (IView childView in compositeView.ChildViews)
                {
                    foreach (var innerView in GetMapViews(childView))
                    {
                        yield return innerView;
                    }
                }
            }
        }
     }
}
