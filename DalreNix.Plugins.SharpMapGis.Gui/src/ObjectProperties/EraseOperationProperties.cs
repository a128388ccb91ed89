/*
 * Property grid wrapper for EraseOperation that adds only a localized display name to the shared
 * spatial operation properties.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "EraseOperationProperties_DisplayName")]
    public class EraseOperationProperties : SpatialOperationProperties<EraseOperation>
    {
    }
}
