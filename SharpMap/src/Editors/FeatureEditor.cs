using System.Collections.Generic;
using GeoAPI.Extensions.Feature;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;

namespace SharpMap.Editors
{
    /// <summary>
    /// Edits the features of a layer: holds the snap rules, and makes the interactor of a feature.
    /// This base editor has no interactors of its own (derived editors make them); a feature
    /// without an interactor is not edited.
    /// </summary>
    public class FeatureEditor : IFeatureEditor
    {
        public FeatureEditor()
        {
            SnapRules = new List<ISnapRule>();
        }

        public virtual IList<ISnapRule> SnapRules { get; private set; }

        public virtual IFeatureInteractor CreateInteractor(ILayer layer, IFeature feature)
        {
            return null;
        }
    }
}
