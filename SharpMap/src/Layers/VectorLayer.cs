/*
 * Draws the features of the data source one by one, each with the theme style for that feature or
 * else the layer Style. Each feature first goes to the custom renderers, and the first one that
 * reports drawing it ends the work for that feature. Otherwise the geometry is checked against the
 * map view and the style's zoom range, then drawn by the shared rendering helper. A failure on one
 * feature is logged, and the remaining features are still drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GeoAPI.Extensions.Feature;
using log4net;
using SharpMap.Api;
using SharpMap.Rendering;
using SharpMap.Styles;

namespace SharpMap.Layers
{
    /// <summary>
    /// Draws the features of its data source: each with the style the theme gives for it, or with
    /// <see cref="Style"/>; a custom renderer that draws a feature takes it over.
    /// </summary>
    public class VectorLayer : Layer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VectorLayer));

        private static Bitmap defaultPointSymbol;

        public VectorLayer() : this("vector layer")
        {
        }

        public VectorLayer(string layerName) : base(layerName)
        {
            Style = new VectorStyle();
            SmoothingMode = SmoothingMode.AntiAlias;
            ClippingEnabled = true;
        }

        /// <summary>
        /// The symbol of points whose style has none.
        /// </summary>
        public static Bitmap DefaultPointSymbol
        {
            // Made once on first use from a throwaway default style and cloned from its symbol. It
            // is static, so all vector layers and FeatureCoverageRenderer share the same bitmap
            // until it is set.
            get { return defaultPointSymbol ?? (defaultPointSymbol = (Bitmap) new VectorStyle { EnableOutline = true, ShapeSize = 8 }.Symbol.Clone()); }
            set { defaultPointSymbol = value; }
        }

        public virtual VectorStyle Style { get; set; }

        /// <summary>
        /// Polygons are clipped to the view before they are drawn.
        /// </summary>
        public virtual bool ClippingEnabled { get; set; }

        public virtual SmoothingMode SmoothingMode { get; set; }

        public override void OnRender(Graphics g, IMap map)
        {
            if (DataSource == null)
            {
                return;
            }

            g.SmoothingMode = SmoothingMode;
            var envelope = map.Envelope;
            // The features are copied into a list first, so the loop does not enumerate the data
            // source while features are drawn.
            foreach (var feature in DataSource.Features.OfType<IFeature>().ToList())
            {
                try
                {
                    RenderFeature(g, map, feature, envelope);
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Feature {0} of layer {1} could not be drawn: {2}", feature, Name, e.Message);
                }
            }
        }

        public override object Clone()
        {
            var clone = (VectorLayer) base.Clone();
            // The style is cloned so the clone and the original do not share one style object;
            // everything else comes from base.Clone.
            clone.Style = Style != null ? (VectorStyle) Style.Clone() : null;
            clone.ClippingEnabled = ClippingEnabled;
            clone.SmoothingMode = SmoothingMode;
            return clone;
        }

        private void RenderFeature(Graphics g, IMap map, IFeature feature, GeoAPI.Geometries.Envelope envelope)
        {
            // Any stops at the first renderer that returns true, so later renderers and the
            // default drawing never see that feature.
            if (CustomRenderers.Any(r => r.Render(feature, g, this)))
            {
                return;
            }

            var geometry = GetMapGeometry(feature);
            if (geometry == null || !geometry.EnvelopeInternal.Intersects(envelope))
            {
                return;
            }

            var style = Theme != null ? Theme.GetStyle(feature) as VectorStyle : Style;
            // Zoom is the view width in world units: with MinVisible 0 and MaxVisible 5000, a zoom
            // of 1000 draws the feature and a zoom of 8000 skips it.
            if (style == null || !style.Enabled || map.Zoom < style.MinVisible || map.Zoom > style.MaxVisible)
            {
                return;
            }

            VectorRenderingHelper.RenderGeometry(g, map, geometry, style, DefaultPointSymbol, ClippingEnabled);
        }
    }
}
