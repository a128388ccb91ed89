using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;

namespace SharpMap.Api.Editors
{
    /// <summary>
    /// Changes one feature of a layer as the user edits it in the map.
    /// </summary>
    public interface IFeatureInteractor
    {
        ILayer Layer { get; }

        IFeature SourceFeature { get; }
    }
}
