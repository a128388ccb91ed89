/*
 * Property grid wrapper for CopyToSamplesOperation that adds only a localized display name to the
 * shared spatial operation properties.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "CopyToSamplesOperationProperties_DisplayName")]
    public class CopyToSamplesOperationProperties : SpatialOperationProperties<CopyToSamplesOperation>
    {
    }
}
