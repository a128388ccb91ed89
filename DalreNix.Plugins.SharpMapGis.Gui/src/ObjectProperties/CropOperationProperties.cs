/*
 * Property grid wrapper for CropOperation that adds only a localized display name to the shared
 * spatial operation properties.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "CropOperationProperties_DisplayName")]
    public class CropOperationProperties : SpatialOperationProperties<CropOperation>
    {
    }
}
