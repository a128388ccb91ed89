/*
 * Property grid wrapper for AddSamplesOperation that adds only a localized display name to the
 * shared spatial operation properties.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "AddSamplesOperationProperties_DisplayName")]
    public class AddSamplesOperationProperties : SpatialOperationProperties<AddSamplesOperation>
    {
    }
}
