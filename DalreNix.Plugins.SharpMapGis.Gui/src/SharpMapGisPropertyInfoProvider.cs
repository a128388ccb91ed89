/*
 * Maps map, layer, style, tool, coverage and spatial-operation objects to the property classes
 * that present them, as a lazily produced sequence of PropertyInfo entries. Most entries pair one
 * data type with one properties type. Where several entries share a data type, an
 * AdditionalDataCheck tells them apart by testing a geometry type or time dependence. Some entries
 * also set GetObjectPropertiesData to pick out a part of the object, such as a theme item's style
 * or the layer held in a tuple. The provider keeps no state, and the iterator builds fresh entries
 * each time it is enumerated.
 */
using System;
using System.Collections.Generic;
using ObraZo.Functions;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.GridProperties;
using DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data;
using SharpMap.Extensions.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.UI.Tools.Decorations;
using Map = SharpMap.Map;
using ILayer = SharpMap.Api.Layers.ILayer;
using SharpMap.SpatialOperations;
using ThemeItem = SharpMap.Rendering.Thematics.ThemeItem;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    public static class SharpMapGisPropertyInfoProvider
    {
        /// <summary>
        /// Entries are yielded in the order written. For VectorLayer, VectorStyle and ThemeItem,
        /// the geometry-checked entries come before the unchecked entry for the same type.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield return new PropertyInfo<Map, MapProperties>();
            yield return new PropertyInfo<LegendTool, LegendToolProperties>();
            yield return new PropertyInfo<GradientThemeRangeTool, GradientThemeRangeToolProperties>();
            yield return new PropertyInfo<LayoutComponentTool, LayoutComponentToolProperties>();
            yield return new PropertyInfo<DiscreteGridPointCoverageLayer, CurvilinearGridLayerProperties>();
            // This entry is keyed on the ILayer interface rather than on a concrete layer class.
            yield return new PropertyInfo<ILayer, LayerProperties>();
            // Grid base layers and unstructured base layers are both shown through the generic
            // DynamicObjectProperties class.
            yield return new PropertyInfo<GridBaseLayer, DynamicObjectProperties>();
            yield return new PropertyInfo<UnstructuredBaseLayer, DynamicObjectProperties>();

            // The check compares the style's GeometryType with typeof(IPoint) by exact equality. A
            // layer whose style reports IMultiPoint therefore fails this check.
            yield return new PropertyInfo<VectorLayer, VectorLayerPointProperties>
                                {
                                    AdditionalDataCheck = o => o.Style.GeometryType == typeof (GeoAPI.Geometries.IPoint)
                                };
            // The data delegate returns Item2, the layer, so the ISpatialOperationData half of the
            // pair is not handed on to LayerProperties.
            yield return new PropertyInfo<Tuple<ISpatialOperationData, ILayer>, LayerProperties>
                             {
                                 GetObjectPropertiesData = o => o.Item2,
                             };
            // Polygon and multi-polygon layers share one properties class. For example, a
            // GeometryType of IMultiPolygon makes the first comparison false and the second true,
            // so the check passes.
            yield return new PropertyInfo<VectorLayer, VectorLayerPolygonProperties>
                             {
                                 AdditionalDataCheck =
                                     o =>
                                     o.Style.GeometryType == typeof (GeoAPI.Geometries.IPolygon) ||
                                     o.Style.GeometryType == typeof (GeoAPI.Geometries.IMultiPolygon)
                             };
            yield return new PropertyInfo<VectorLayer, VectorLayerLineProperties>
                             {
                                 AdditionalDataCheck =
                                     o =>
                                     o.Style.GeometryType == typeof (GeoAPI.Geometries.ILineString) ||
                                     o.Style.GeometryType == typeof (GeoAPI.Geometries.IMultiLineString)
                             };
            // This entry has no check, unlike the three geometry-specific VectorLayer entries
            // above it.
            yield return new PropertyInfo<VectorLayer, VectorLayerProperties>();
            // These checks read GeometryType directly from the style, whereas the VectorLayer
            // entries reach it through the layer's Style.
            yield return new PropertyInfo<VectorStyle, PointStyleProperties>
                             {
                                 AdditionalDataCheck = o => o.GeometryType == typeof (GeoAPI.Geometries.IPoint),

                             };
            yield return new PropertyInfo<VectorStyle, PolygonStyleProperties>
                             {
                                 AdditionalDataCheck =
                                     o =>
                                     o.GeometryType == typeof (GeoAPI.Geometries.IPolygon) ||
                                     o.GeometryType == typeof (GeoAPI.Geometries.IMultiPolygon)
                             };
            yield return new PropertyInfo<VectorStyle, LineStyleProperties>
                             {
                                 AdditionalDataCheck =
                                     o =>
                                     o.GeometryType == typeof (GeoAPI.Geometries.ILineString) ||
                                     o.GeometryType == typeof (GeoAPI.Geometries.IMultiLineString)
                             };

            // This is the unchecked VectorStyle entry, following the point, polygon and line
            // variants.
            yield return new PropertyInfo<VectorStyle, VectorStyleProperties>();

            // The "is VectorStyle" test runs before the cast, and && short-circuits. A theme item
            // with any other style type therefore yields false instead of throwing on the cast.
            // The data delegate returns the item's style, not the item itself.
            yield return new PropertyInfo<ThemeItem, PointStyleProperties>
            {
                AdditionalDataCheck = o => o.Style is VectorStyle &&
                    ((VectorStyle) o.Style).GeometryType == typeof (GeoAPI.Geometries.IPoint),
                GetObjectPropertiesData = o => o.Style

            };
            // This entry uses the same guarded cast as the point entry. The parentheses group the
            // two polygon comparisons so that the VectorStyle test applies to both of them.
            yield return new PropertyInfo<ThemeItem, PolygonStyleProperties>
                             {
                                 AdditionalDataCheck = o => o.Style is VectorStyle &&
                                     (((VectorStyle) o.Style).GeometryType == typeof (GeoAPI.Geometries.IPolygon) ||
                                      ((VectorStyle) o.Style).GeometryType ==
                                      typeof (GeoAPI.Geometries.IMultiPolygon)),
                                 GetObjectPropertiesData = o => o.Style
                             };
            // The line variant follows the same pattern, accepting ILineString or IMultiLineString
            // and handing over the style.
            yield return new PropertyInfo<ThemeItem, LineStyleProperties>
                             {
                                 AdditionalDataCheck = o => o.Style is VectorStyle &&
                                     (((VectorStyle) o.Style).GeometryType == typeof (GeoAPI.Geometries.ILineString) ||
                                      ((VectorStyle) o.Style).GeometryType ==
                                      typeof (GeoAPI.Geometries.IMultiLineString)),
                                 GetObjectPropertiesData = o => o.Style

                             };
            // This ThemeItem entry sets neither a check nor a data delegate.
            yield return new PropertyInfo<ThemeItem, ThemeItemProperties>();

            yield return new PropertyInfo<GdalRasterLayer, GdalRasterLayerProperties>();
            // This entry and the next test IsTimeDependent and its negation. For any coverage,
            // exactly one of the two checks is true.
            yield return new PropertyInfo<IRegularGridCoverage, RegularGridCoverageTimeDependentProperties>
                             {
                                 AdditionalDataCheck = o => o.IsTimeDependent
                             };
            yield return new PropertyInfo<IRegularGridCoverage, RegularGridCoverageProperties>
                             {
                                 AdditionalDataCheck = o => !o.IsTimeDependent
                             };

            // Individual cells of a regular grid coverage get their own properties class, separate
            // from the coverage entries above.
            yield return new PropertyInfo<IRegularGridCoverageCell, RegularGridCoverageCellProperties>();
            yield return new PropertyInfo<GroupLayer, GroupLayerProperties>();
            yield return new PropertyInfo<FeatureDataRow, FeatureDataRowProperties>();

            // Point values use the generic DynamicObjectProperties class, as the grid base layers
            // do.
            yield return new PropertyInfo<PointValue, DynamicObjectProperties>();

            // Each spatial operation class is paired one-to-one with its own properties class, and
            // none of these entries sets a check.
            yield return new PropertyInfo<CropOperation, CropOperationProperties>();
            yield return new PropertyInfo<EraseOperation, EraseOperationProperties>();
            yield return new PropertyInfo<SetValueOperation, SetValueOperationProperties>();
            yield return new PropertyInfo<GradientOperation, GradientOperationProperties>();
            yield return new PropertyInfo<InterpolateOperation, InterpolateOperationProperties>();
            yield return new PropertyInfo<SmoothingOperation, SmoothingOperationProperties>();
            yield return new PropertyInfo<ContourOperation, ContourOperationProperties>();
            yield return new PropertyInfo<ImportSamplesOperation, ImportSamplesOperationProperties>();
            yield return new PropertyInfo<AddSamplesOperation, AddSamplesOperationProperties>();
            yield return new PropertyInfo<CopyToSamplesOperation, CopyToSamplesOperationProperties>();
            yield return new PropertyInfo<MergeSpatialDataOperation, MergeSpatialDataOperationProperties>();
            yield return new PropertyInfo<OverwriteValueOperation, OverwriteValueOperationProperties>();

            // The last entry registers unstructured grid features, with no check or data delegate.
            yield return new PropertyInfo<UnstructuredGridFeature, UnstructuredGridFeatureProperties>();
        }
    }
}
