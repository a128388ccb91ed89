/*
 * Gives GIS code access to the host GUI through the GuiPlugin passed to the constructor. It can
 * redraw every MapView that the document views resolve for a given map. It can also zoom the
 * active map view to an envelope.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.UI.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    public class GisGuiService : IGisGuiService
    {
        private readonly GuiPlugin guiPlugin;

        public GisGuiService(GuiPlugin guiPlugin)
        {
            this.guiPlugin = guiPlugin;
        }

        public void RefreshMapView(IMap map)
        {
            // Other view types shown for the same map are skipped by OfType, so only MapView
            // instances are redrawn.
            IList<IView> mapViews = guiPlugin.Gui.DocumentViewsResolver.GetViewsForData(map, false);

            foreach (MapView mapView in mapViews.OfType<MapView>())
            {
                // The cursor is saved first so it can be put back after Refresh returns; the wait
                // cursor is shown only while the redraw runs.
                var currentCursor = mapView.MapControl.Cursor;

                mapView.MapControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                mapView.MapControl.Refresh();
                mapView.MapControl.Cursor = currentCursor;
            }
        }

        public void ZoomCurrentMapToEnvelope(GeoAPI.Geometries.Envelope envelope)
        {
            var currentMap = guiPlugin.Gui.DocumentViews.ActiveView as MapView;
            // Returns silently when no view is active or the active view is not itself a MapView.
            if (currentMap == null) return;
            currentMap.Map.ZoomToFit(envelope);
            // Refresh follows ZoomToFit so the new extent is drawn.
            currentMap.Refresh();
        }
    }
}
