using System;
using GeoAPI.Extensions.Feature;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;

namespace SharpMap.Editors.Snapping
{
    /// <summary>
    /// Which points of an edited feature snap.
    /// </summary>
    public enum SnapRole
    {
        None,
        Start,
        End,
        StartAndEnd,
        AllTrackers
    }

    /// <summary>
    /// Snaps edited points to the features that meet <see cref="Criteria"/>, within
    /// <see cref="PixelGravity"/> pixels.
    /// </summary>
    public class SnapRule : ISnapRule
    {
        public SnapRule()
        {
            PixelGravity = 4;
        }

        public SnapRole SnapRole { get; set; }

        public Func<ILayer, IFeature, bool> Criteria { get; set; }

        /// <summary>
        /// An edited point must land on a matching feature.
        /// </summary>
        public bool Obligatory { get; set; }

        public int PixelGravity { get; set; }

        public bool CanSnapTo(ILayer layer, IFeature feature)
        {
            return SnapRole != SnapRole.None && (Criteria == null || Criteria(layer, feature));
        }
    }
}
