using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace SharpMap.Api.Layers
{
    /// <summary>
    /// Draws features of a layer in its own way (instead of the layer's style).
    /// </summary>
    public interface IFeatureRenderer
    {
        /// <summary>
        /// Draws the feature; false when it left the feature to the layer.
        /// </summary>
        bool Render(IFeature feature, Graphics g, ILayer layer);

        /// <summary>
        /// The geometry as drawn (used to find the feature in the map).
        /// </summary>
        IGeometry GetRenderedFeatureGeometry(IFeature feature, ILayer layer);

        IEnumerable<IFeature> GetFeatures(IGeometry geometry, ILayer layer);

        IEnumerable<IFeature> GetFeatures(Envelope box, ILayer layer);
    }
}
