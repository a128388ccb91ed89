using DalreNix.Plugins.SharpMapGis.Gui.Commands;
using GeoAPI.Extensions.Coverages;
using SharpMap;
using GeoAPI.Geometries;
using SharpMap.Api;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    /// <summary>
    /// Contract for refreshing a given map view and zooming the current map. The zoom call takes no
    /// map argument.
    /// </summary>
    public interface IGisGuiService
    {
        /// <summary>
        /// Refreshes the map view
        /// </summary>
        /// <param name="map">Map embedded in the SharpMapGisView</param>
        void RefreshMapView(IMap map);

        /// <summary>
        /// Zooms the current map to an envelope
        /// </summary>
        /// <param name="envelope">To zoom to</param>
        void ZoomCurrentMapToEnvelope(Envelope envelope);

    }
}
