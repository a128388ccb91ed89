using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;

namespace SharpMap.Api.Editors
{
    /// <summary>
    /// Decides which features of which layers an edited feature snaps to.
    /// </summary>
    public interface ISnapRule
    {
        /// <summary>
        /// True when the feature of the layer is a snapping target.
        /// </summary>
        bool CanSnapTo(ILayer layer, IFeature feature);
    }
}
