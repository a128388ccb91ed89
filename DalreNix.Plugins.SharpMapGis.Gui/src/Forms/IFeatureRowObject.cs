/*
 * Contract for row objects that return an IFeature on request.
 */
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public interface IFeatureRowObject
    {
        IFeature GetFeature();
    }
}
