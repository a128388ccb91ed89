/*
 * Draws the features of a network coverage on a map, each styled by the layer's theme from its
 * coverage value. When the coverage to render has no features, it first takes a copy of the layer
 * coverage's feature list. Values and features are read under a lock on the store. The feature
 * list is then narrowed to the chosen kind, to geometry inside the map view and, for nodes, to the
 * network's tag filter. The coverage type also chooses the geometry: a unit's polygon for surface
 * water unit polygons, and the feature's own geometry otherwise.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering;
using SharpMap.Styles;
using System;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using IWFDNetwork = DalreNix.Plugins.WFDExplorer.DataObjects.Network.IWFDNetwork;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class WFDNetworkFeatureCoverageRenderer : FeatureCoverageRenderer
    {
        /// <summary>
        /// Read by both IsCorrectType and GetGeometry, so one setting picks both which features are
        /// drawn and which shape is used.
        /// </summary>
        public WFDNetworkFeatureCoverageType WFDNetworkFeatureCoverageType { get; set; }
        
        public IWFDNetwork Network { get; set; }

        public override bool Render(IFeature feature, Graphics g, ILayer layer)
        {
            var featureCoverageLayer = (FeatureCoverageLayer)layer;
            IFeatureCoverage featureCoverage = featureCoverageLayer.FeatureCoverageToRender;
            
            var gisLayer = featureCoverageLayer;
            // An empty layer coverage draws nothing and returns false. Otherwise the render
            // coverage takes that feature list only when it has none of its own.
            if (gisLayer.FeatureCoverage.Features.Count != 0)
            {
                if (featureCoverage.Features.Count == 0)
                {
                    featureCoverage.Features = new EventedList<IFeature>(gisLayer.FeatureCoverage.Features);
                }
            }
            else
            {
                return false;
            }

            var map = featureCoverageLayer.Map;
            IMultiDimensionalArray<double> coverageValues;
            IMultiDimensionalArray<IFeature> features;
            // Both arrays are read inside one lock on the store, so they come from the same state
            // of it.
            lock (featureCoverage.Store)
            {
                coverageValues = featureCoverage.GetValues<double>();
                features = featureCoverage.FeatureVariable.GetValues<IFeature>();
            }
            
            // Keyed by feature, so a feature that occurs at two indexes keeps the value of the
            // later one.
            var featuresToRender = new Dictionary<IFeature, double>();
            // The bound is the value count, and the same index fi is used in the feature array.
            for (var fi = 0; fi < coverageValues.Count; fi++)
            {
                var featureToDraw = features[fi];
                if (!IsCorrectType(featureToDraw, WFDNetworkFeatureCoverageType)) continue;
                var geometryToDraw = GetGeometry(featureToDraw);
                if (geometryToDraw == null) continue;
                // This culling test uses the same geometry as drawing: GetGeometry, which for
                // polygon coverages is the unit's polygon.
                if (!geometryToDraw.EnvelopeInternal.Intersects(map.Envelope)) continue;

                if (!IsInFilter(featureToDraw)) continue;
                
                featuresToRender[featureToDraw] = coverageValues[fi];
            }
            // Nothing visible is still a successful render.
            if (featuresToRender.Keys.Count == 0)
            {
                return true;
            }
            foreach (IFeature fc in featuresToRender.Keys)
            {
                IGeometry geom = GetGeometry(fc);
                // The theme maps the numeric value to a style. A style that is not a VectorStyle
                // falls through to the exception below.
                var style = featureCoverageLayer.Theme.GetStyle(featuresToRender[fc]) as VectorStyle;
                if (style != null)
                {
                    // For line shapes the outline is drawn first, and only when the style and its
                    // outline are both enabled, so RenderGeometry then paints the line over it.
                    if (geom is ILineString)
                    {
                        if (style.Enabled && style.EnableOutline)
                        {
                            VectorRenderingHelper.DrawLineString(g, geom as ILineString, style.Outline, map);
                        }
                    }
                    if (geom is IMultiLineString)
                    {
                        if (style.Enabled && style.EnableOutline)
                        {
                            VectorRenderingHelper.DrawMultiLineString(g, geom as IMultiLineString, style.Outline, map);
                        }
                    }
                    VectorRenderingHelper.RenderGeometry(g, map, geom, style, VectorLayer.DefaultPointSymbol, featureCoverageLayer.ClippingEnabled);
                }
                else
                {
                    throw new ArgumentException("No style could be gotten from the theme; the feature cannot be rendered.");
                }
            }

            return true;
        }

        /// <summary>
        /// Features that are not nodes, or any feature when no network is set, always pass. A node
        /// passes only if its Tag equals one of the filter names, so an empty filter hides every
        /// node.
        /// </summary>
        private bool IsInFilter(IFeature featureToDraw)
        {
            if (Network != null &&  featureToDraw is WFDNode)
            {
                var tagNames = Network.WFDNodeTagFilter;
                return tagNames.Any(t => t == ((WFDNode)featureToDraw).Tag);
            }
            return true;
        }

        private IGeometry GetGeometry(IFeature featureToRender)
        {
            if (WFDNetworkFeatureCoverageType == WFDNetworkFeatureCoverageType.SurfaceWaterUnitPolygon)
            {
                // For this type IsCorrectType admits only SurfaceWaterUnit features, so the cast
                // holds for every feature that reaches drawing.
                return ((SurfaceWaterUnit)featureToRender).PolygonGeometry;
            }
            
            return featureToRender.Geometry;
        }

        /// <summary>
        /// Two coverage types both admit SurfaceWaterUnit and differ only in the geometry
        /// GetGeometry returns. A type not listed throws.
        /// </summary>
        protected virtual bool IsCorrectType(IFeature featureToDraw, WFDNetworkFeatureCoverageType wfdNetworkFeatureCoverageType)
        {
            switch (wfdNetworkFeatureCoverageType)
            {
                case WFDNetworkFeatureCoverageType.SurfaceWaterUnitPoint:
                    return featureToDraw is SurfaceWaterUnit;
                case WFDNetworkFeatureCoverageType.DrainageBasinPoint:
                    return featureToDraw is DrainageBasin;
                case WFDNetworkFeatureCoverageType.SurfaceWaterUnitPolygon:
                    return featureToDraw is SurfaceWaterUnit;
                case WFDNetworkFeatureCoverageType.WaterBodyPolygon:
                    return featureToDraw is WaterBody;
                default:
                    throw new ArgumentOutOfRangeException("wfdNetworkFeatureCoverageType");
            }
        }
    }
}
