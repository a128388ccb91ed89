/*
 * Draws the whole coverage of a feature coverage layer in one call, matching features and values
 * by index and styling each feature by the theme for its value. It also finds the features of a
 * layer's data source that fall in a box or touch a geometry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Functions;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Styles;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws all features of a feature coverage layer in the theme style of their value.
    /// </summary>
    public class FeatureCoverageRenderer : IFeatureRenderer
    {
        /// <summary>
        /// Draws every feature of the coverage of the layer (the feature given only starts the
        /// drawing); true when the layer is a feature coverage layer.
        /// </summary>
        public virtual bool Render(IFeature feature, Graphics g, ILayer layer)
        {
            // Any other layer type, or a coverage with no components, returns false so the calling
            // vector layer draws the feature itself.
            var coverageLayer = layer as FeatureCoverageLayer;
            var coverage = coverageLayer != null ? coverageLayer.FeatureCoverageToRender : null;
            if (coverage == null || coverage.Components.Count == 0)
            {
                return false;
            }

            var map = layer.Map;
            IList<IFeature> features;
            IList values;
            // Both lists are copied under the store's lock so features and values are read
            // together; the drawing works on the copies outside the lock.
            lock (coverage.Store)
            {
                features = coverage.FeatureVariable.Values.Cast<IFeature>().ToList();
                values = coverage.Components[0].Values.Cast<object>().ToList();
            }

            // Features and values are paired by index, and the loop stops at the shorter list.
            for (var i = 0; i < features.Count && i < values.Count; i++)
            {
                var geometry = coverageLayer.GetMapGeometry(features[i]);
                if (geometry == null || !geometry.EnvelopeInternal.Intersects(map.Envelope))
                {
                    continue;
                }
                // A theme on the layer is needed here; the value is converted to double before the
                // theme picks a style.
                var style = layer.Theme.GetStyle(System.Convert.ToDouble(values[i])) as VectorStyle;
                if (style == null || !style.Enabled)
                {
                    continue;
                }
                VectorRenderingHelper.RenderGeometry(g, map, geometry, style, VectorLayer.DefaultPointSymbol, coverageLayer.ClippingEnabled);
            }
            return true;
        }

        public virtual IGeometry GetRenderedFeatureGeometry(IFeature feature, ILayer layer)
        {
            return feature.Geometry;
        }

        public virtual IEnumerable<IFeature> GetFeatures(IGeometry geometry, ILayer layer)
        {
            // For a point, every feature whose box holds the point is kept, even when its geometry
            // does not touch the point.
            return GetFeatures(geometry.EnvelopeInternal, layer).Where(f => f.Geometry.Intersects(geometry) || geometry is IPoint);
        }

        public virtual IEnumerable<IFeature> GetFeatures(Envelope box, ILayer layer)
        {
            if (layer.DataSource == null)
            {
                return Enumerable.Empty<IFeature>();
            }
            // Features without geometry are skipped, and the result is built into a list at once.
            return layer.DataSource.Features.OfType<IFeature>()
                        .Where(f => f.Geometry != null && box.Intersects(GetRenderedFeatureGeometry(f, layer).EnvelopeInternal))
                        .ToList();
        }
    }
}
