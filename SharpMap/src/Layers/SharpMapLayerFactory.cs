/*
 * Builds a map layer for a feature provider or a coverage, choosing the layer type from the kind
 * of data it holds. CreateLayer looks at a provider: point-value features get a point cloud layer
 * with a gradient theme, a provider whose first feature is a coverage gets a coverage layer, and
 * anything else gets a read-only vector layer. Coverages without a dedicated branch there go
 * through CreateMapLayerForCoverage. That method asks GetCoverageLayer for a layer by coverage
 * type, then applies read-only state and the first component's no-data values to the theme. Type
 * checks run in a fixed order and the first match wins, so reordering them can change which layer
 * a coverage receives.
 */
using System;
using System.Linq;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Drawing;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;

namespace SharpMap.Layers
{
    public static class SharpMapLayerFactory
    {
        /// <summary>
        /// Colors points by the layer's "Value" attribute on a rainbow gradient stretched from that
        /// attribute's minimum to its maximum, drawn without outlines. The range is read through
        /// the layer, so the layer must already have its data source when this runs.
        /// </summary>
        private static GradientTheme CreateSamplesTheme(ILayer layer)
        {
            var layerAttribute = new LayerAttribute(layer, "Value");
            var pointStyle = new VectorStyle
            {
                GeometryType = typeof (IPoint),
                EnableOutline = false
            };

            var samplesTheme = ThemeFactory.CreateGradientTheme(layerAttribute.AttributeName, pointStyle,
                                                                ColorBlend.Rainbow5, layerAttribute.MinNumValue,
                                                                layerAttribute.MaxNumValue, 8, 8, false, false, 20);

            return samplesTheme;
        }

        public static SharpMap.Api.Layers.ILayer CreateLayer(IFeatureProvider featureProvider)
        {
            // Point-value features are checked before coverages. A null provider skips every
            // branch and ends as a read-only vector layer with a null data source.
            if ((featureProvider != null) &&
                typeof (IPointValue).IsAssignableFrom(featureProvider.FeatureType))
            {
                var layer2 = new PointCloudLayer {DataSource = featureProvider};
                // The theme is built only after DataSource is set, because CreateSamplesTheme
                // reads the value range through the layer.
                layer2.Theme = CreateSamplesTheme(layer2);
                return layer2;
            }

            // Only the first feature decides the coverage case. A provider with no features falls
            // through to the vector layer.
            if ((featureProvider != null) && (featureProvider.GetFeatureCount() > 0) && (featureProvider.GetFeature(0) is ICoverage))
            {
                var coverage = featureProvider.GetFeature(0) as ICoverage;

                // The four unstructured grid types are tested before IDiscreteGridPointCoverage.
                // Each gets its own layer on the same provider, made read-only when the coverage
                // is not editable.
                var unstructuredGridVertexCoverage = coverage as UnstructuredGridVertexCoverage;
                if (unstructuredGridVertexCoverage != null)
                {
                    return new UnstructuredGridVertexCoverageLayer
                               {
                                   DataSource = featureProvider,
                                   Coverage = unstructuredGridVertexCoverage,
                                   ReadOnly = !unstructuredGridVertexCoverage.IsEditable
                               };
                }
                var unstructuredGridCellCoverage = coverage as UnstructuredGridCellCoverage;
                if (unstructuredGridCellCoverage != null)
                {
                    return new UnstructuredGridCellCoverageLayer
                               {
                                   DataSource = featureProvider,
                                   Coverage = unstructuredGridCellCoverage,
                                   ReadOnly = !unstructuredGridCellCoverage.IsEditable
                               };
                }
                var unstructuredGridEdgeCoverage = coverage as UnstructuredGridEdgeCoverage;
                if (unstructuredGridEdgeCoverage != null)
                {

                    return new UnstructuredGridEdgeCoverageLayer
                               {
                                   DataSource = featureProvider,
                                   Coverage = unstructuredGridEdgeCoverage,
                                   ReadOnly = !unstructuredGridEdgeCoverage.IsEditable
                               };
                }
                var unstructuredGridFlowLinkCoverage = coverage as UnstructuredGridFlowLinkCoverage;
                if (unstructuredGridFlowLinkCoverage != null)
                {
                    return new UnstructuredGridFlowLinkCoverageLayer()
                               {
                                   DataSource = featureProvider,
                                   Coverage = unstructuredGridFlowLinkCoverage,
                                   ReadOnly = !unstructuredGridFlowLinkCoverage.IsEditable
                               };
                }

                // Discrete grid point coverages keep the provider as data source and take the
                // coverage name. Curvilinear ones get their own vertex layer and leave the
                // provider's coordinate system untouched.
                if (coverage is IDiscreteGridPointCoverage)
                {
                    if (coverage is CurvilinearCoverage)
                    {
                        return new CurvilinearVertexCoverageLayer()
                                   {
                                       DataSource = featureProvider,
                                       Coverage = coverage,
                                       Name = coverage.Name
                                   };
                    }

                    var coverageLayer = new DiscreteGridPointCoverageLayer
                    {
                        DataSource = featureProvider,
                        Coverage = coverage,
                        Name = coverage.Name
                    };
                    // The coverage's coordinate system is copied onto the provider only when it is
                    // set, so a provider's own system is never replaced by null.
                    if (coverage.CoordinateSystem != null)
                    {
                        coverageLayer.DataSource.CoordinateSystem = coverage.CoordinateSystem;
                    }

                    return coverageLayer;
                }

                // Remaining coverage types go through the shared path, which throws
                // NotSupportedException when no layer fits.
                var layer = CreateMapLayerForCoverage(coverage);
                // A layer that draws its coverage without a data source of its own (a regular
                // grid's) takes the provider, so the layer is found by the data it shows.
                if (layer.DataSource == null)
                {
                    layer.DataSource = featureProvider;
                }
                // Only routes start visible. Every other coverage layer reaching this path starts
                // hidden.
                layer.Visible = coverage is Route;

                return layer;
            }
            return new VectorLayer { ReadOnly = true, DataSource = featureProvider };
        }

        /// <summary>
        /// Builds the layer exactly as the private overload does, then attaches it to the given
        /// map.
        /// </summary>
        public static ICoverageLayer CreateMapLayerForCoverage(ICoverage coverage, IMap map)
        {
            ICoverageLayer layer = CreateMapLayerForCoverage(coverage);

            layer.Map = map;
            return layer;
        }

        /// <summary>
        /// Create a coverage layer for a coverage.
        /// </summary>
        /// <remarks>
        /// Handles additional stuff like updating NoDataValues for themes.
        /// </remarks>
        /// <param name="coverage"></param>
        /// <returns></returns>
        private static ICoverageLayer CreateMapLayerForCoverage(ICoverage coverage)
        {
            // A coverage that no branch recognises, or an unstructured grid with more than two
            // components, yields null here and is turned into NotSupportedException.
            ICoverageLayer layer = GetCoverageLayer(coverage);

            if (layer == null)
            {
                throw new NotSupportedException("Can't find a layer for: " + coverage);
            }

            // Only group layers are forced read-only for a non-editable coverage. Other layers
            // keep whatever state GetCoverageLayer gave them.
            if (!coverage.IsEditable && layer is IGroupLayer)
            {
                layer.ReadOnly = true;
            }

            var theme = layer.Theme as Theme;

            if (theme != null)
            {
                // The no-data values come from the first component, so a coverage whose layer
                // carries a Theme needs at least one component here.
                theme.NoDataValues = coverage.Components[0].NoDataValues;
            }

            return layer;
        }
        
        private static ICoverageLayer GetCoverageLayer(ICoverage coverage)
        {
            // Routes are tested before INetworkCoverage so they receive their indexed color.
            // GetRouteLayer and GetDiscretizationLayer both cast to INetworkCoverage, so those
            // coverages must implement it.
            var route = coverage as Route;
            if (route != null)
            {
                return GetRouteLayer(route);
            }
            if (coverage is IDiscretization)
            {
                return GetDiscretizationLayer(coverage);
            }
            if (coverage is INetworkCoverage)
            {
                return GetNetworkCoverageLayer(coverage);
            }
            if (coverage is IRegularGridCoverage)
            {
                // Regular grids are drawn with the curvilinear cell layer, with rendering
                // optimization switched on.
                return GetRegularGridCoverageLayer(coverage);
            }
            var featureCoverage = coverage as IFeatureCoverage;
            if (featureCoverage != null)
            {
                // The layer's name can only be edited when the feature coverage itself is
                // editable.
                var featureCoverageLayer = new FeatureCoverageLayer
                                               {
                                                   FeatureCoverage = featureCoverage,
                                                   Name = featureCoverage.Name,
                                                   NameIsReadOnly = !featureCoverage.IsEditable
                                               };
                // The coordinate system goes onto the data source the feature coverage layer
                // holds, and only when the coverage has one.
                if (coverage.CoordinateSystem != null)
                {
                    featureCoverageLayer.DataSource.CoordinateSystem = coverage.CoordinateSystem;
                }

                return featureCoverageLayer;
            }

            // Each unstructured grid branch returns only when CreateLayer accepts the component
            // count. Otherwise the later checks run, and with none matching the method returns
            // null.
            var gridVertexCoverage = coverage as UnstructuredGridVertexCoverage;
            if (gridVertexCoverage != null)
            {
                var layer =
                    CreateLayer
                        <UnstructuredGridVertexCoverageLayer, UnstructuredGridVertexvectorCoverageLayer>(gridVertexCoverage);
                if (layer != null)
                {
                    return layer;
                }
            }
            var gridFlowLinkCoverage = coverage as UnstructuredGridFlowLinkCoverage;
            if (gridFlowLinkCoverage != null)
            {
                var layer =
                    CreateLayer
                        <UnstructuredGridFlowLinkCoverageLayer, UnstructuredGridFlowLinkVectorCoverageLayer>(
                            gridFlowLinkCoverage);
                if (layer != null)
                {
                    return layer;
                }
            }

            var gridEdgeCoverage = coverage as UnstructuredGridEdgeCoverage;
            if (gridEdgeCoverage != null)
            {
                var layer =
                    CreateLayer
                        <UnstructuredGridEdgeCoverageLayer, UnstructuredGridEdgeVectorCoverageLayer>(
                            gridEdgeCoverage);
                if (layer != null)
                {
                    return layer;
                }
            }

            var gridCellCoverage = coverage as UnstructuredGridCellCoverage;
            if (gridCellCoverage != null)
            {
                var layer =
                    CreateLayer
                        <UnstructuredGridCellCoverageLayer, UnstructuredGridCellVectorCoverageLayer>(
                            gridCellCoverage);
                if (layer != null)
                {
                    return layer;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks a scalar or vector layer by component count. With two components the TVector layer
        /// is made. With zero or one the TBase layer is made at 0.8 opacity. With three or more the
        /// method returns null so the caller can fall through. Either layer starts hidden with a
        /// read-only name.
        /// </summary>
        private static UnstructuredGridCoverageBaseLayer CreateLayer<TBase,TVector>(ICoverage coverage)
            where TBase : UnstructuredGridCoverageBaseLayer, new()
            where TVector : UnstructuredGridVectorCoverageLayerBase, new()
        {
            if (coverage.Components.Count > 2)
            {
                return null;
            }
            var isVectorType = coverage.Components.Count == 2;
            var layer = isVectorType ? new TVector() : (UnstructuredGridCoverageBaseLayer)new TBase();

            layer.Coverage = coverage;
            layer.Visible = false;
            layer.NameIsReadOnly = true;
            if (!isVectorType)
            {
                layer.Opacity = 0.8f;
            }
            return layer;
        }

        private static ICoverageLayer GetRouteLayer(Route route)
        {
            // Reads the network's "Routes" property by reflection. When it is an evented list of
            // routes, the route's position in that list picks its color, so routes are colored by
            // their order. Without such a list the group layer keeps its default theme.
            var routes = TypeUtils.GetPropertyValue(route.Network, "Routes", true) as IEventedList<Route>;
            var routeLayer = GetNetworkCoverageLayer(route);
            if (routes != null)
            {
                NetworkCoverageGroupLayer.SetupRouteLayerTheme(routeLayer,
                                                               ColorHelper.GetIndexedColor(100, routes.IndexOf(route)));
            }
            routeLayer.NameIsReadOnly = true;
            return routeLayer;
        }

        private static NetworkCoverageGroupLayer GetNetworkCoverageLayer(ICoverage coverage)
        {
            // Coverages filtered by a value filter on a DateTime variable are refused with
            // InvalidOperationException before any layer is built.
            if (coverage.Filters.Any(f => (f is IVariableValueFilter) && (f.Variable is Variable<DateTime>)))
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.SharpMapLayerFactory_GetCoverageLayerRenderError, coverage.Name));
            }

            var networkCoverageLayer = new NetworkCoverageGroupLayer { NetworkCoverage = (INetworkCoverage)coverage, Name = coverage.Name };
            // Each child layer's data source receives the coverage's coordinate system, so every
            // part of the group is drawn in the same system.
            if (coverage.CoordinateSystem != null)
            {
                foreach (var layer in networkCoverageLayer.Layers)
                {
                    layer.DataSource.CoordinateSystem = coverage.CoordinateSystem;
                }
            }
            return networkCoverageLayer;
        }

        private static ICoverageLayer GetRegularGridCoverageLayer(ICoverage coverage)
        {
            return
                new CurvilinearCellCoverageLayer
                {
                    Coverage = coverage,
                    Name = coverage.Name,
                    OptimizeRendering = true
                };
        }

        private static ICoverageLayer GetDiscretizationLayer(ICoverage coverage)
        {
            var networkCoverageLayer = new NetworkCoverageGroupLayer
            {
                NetworkCoverage = (INetworkCoverage)coverage,
                Name = coverage.Name,
                NameIsReadOnly = true
            };
            if (coverage.CoordinateSystem != null)
            {
                foreach (var layer in networkCoverageLayer.Layers)
                {
                    layer.DataSource.CoordinateSystem = coverage.CoordinateSystem;
                }
            }

            // Grid points use one symbol for normal locations and another for fixed ones.
            var normalPointStyle = new VectorStyle
                                       {
                                           GeometryType = typeof (IPoint),
                                           Symbol = NetTopologySuite.Extensions.Properties.Resources.GridPoint
                                       };

            var specialPointStyle = new VectorStyle
                                        {
                                            GeometryType = typeof (IPoint),
                                            Symbol = NetTopologySuite.Extensions.Properties.Resources.GridPointFixed
                                        };

            // Maps value 0.0 to the normal grid point style and 1.0 to the fixed style. The normal
            // style also serves as the default style.
            var theme = new CategorialTheme()
                            {
                                AttributeName = "network coverage",
                                DefaultStyle = normalPointStyle
                            };
            theme.ThemeItems.AddRange(new[]
                                           {
                                               new CategorialThemeItem("0 - Normal", normalPointStyle, normalPointStyle.Symbol, 0.0),
                                               new CategorialThemeItem("1 - Fixed", specialPointStyle,
                                                                 specialPointStyle.Symbol, 1.0), 
                                               });
            // The theme is built here rather than by CreateMapLayerForCoverage, so its no-data
            // values are copied from the first component here as well.
            theme.NoDataValues = coverage.Components[0].NoDataValues;

            networkCoverageLayer.LocationLayer.Theme = theme;
            // LayersReadOnly is lowered only for the removal of the segment layer and then set
            // back to true. The group therefore shows the discretization without segments and
            // stays locked afterwards.
            networkCoverageLayer.LayersReadOnly = false;
            networkCoverageLayer.Layers.Remove(networkCoverageLayer.SegmentLayer);
            networkCoverageLayer.LayersReadOnly = true;

            return networkCoverageLayer;
        }
    }
}
