/*
 * Gives plugin code two map actions that work on the open document views: redrawing every view
 * that shows a given map, and zooming the active map view to an envelope.
 */
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using GeoAPI.Geometries;
using SharpMap;

namespace DalreNix.Plugins.SharpMapGis
{
    public class GisGuiService : IGisGuiService
    {
        private readonly IPluginGui pluginGui;

        public GisGuiService(IPluginGui pluginGui)
        {
            this.pluginGui = pluginGui;
        }

        public void RefreshMapView(Map map)
        {
            // More than one view can show the same map, and each of them is redrawn.
            var mapViews = pluginGui.Gui.DocumentViews.GetViewsForData(map);

            foreach (var view in mapViews)
            {
                var mapView = view as MapView;
                if (mapView != null)
                {
                    // Keeps the current cursor so it can be put back after the wait cursor has
                    // been shown during the redraw.
                    var cursor = mapView.MapControl.Cursor;
                    mapView.MapControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    mapView.MapControl.Refresh();
                    mapView.MapControl.Cursor = cursor;
                }
            }
        }

        public void ZoomCurrentMapToEnvelope(IEnvelope envelope)
        {
            var activeMapView = pluginGui.Gui.DocumentViews.ActiveView as MapView;
            // Does nothing when the active view is not a map view, or when there is no active
            // view.
            if(activeMapView == null)
                return;

            activeMapView.Map.ZoomToFit(envelope);
            activeMapView.Refresh();
        }
    }
}
