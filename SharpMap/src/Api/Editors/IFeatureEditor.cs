using System.Collections.Generic;
using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;

namespace SharpMap.Api.Editors
{
    /// <summary>
    /// Edits the features of a layer in the map: makes the interactor of a feature.
    /// </summary>
    public interface IFeatureEditor
    {
        IFeatureInteractor CreateInteractor(ILayer layer, IFeature feature);

        /// <summary>
        /// Where edited features snap to.
        /// </summary>
        IList<ISnapRule> SnapRules { get; }
    }
}
