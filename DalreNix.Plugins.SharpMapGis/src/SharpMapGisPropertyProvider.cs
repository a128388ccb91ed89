/*
 * Chooses what the property grid shows for a selected GIS object. It tests the object's type in a
 * fixed order and returns a properties wrapper for the first match. Vector layers, vector styles
 * and theme items are narrowed further by the geometry type of their style. Objects that match no
 * case give null.
 */
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms.GridProperties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using SharpMap;
using SharpMap.Data;
using SharpMap.Extensions.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.UI.Tools;
using SharpMap.Utilities;

namespace DalreNix.Plugins.SharpMapGis
{
    public class SharpMapGisPropertyProvider : IPropertyProvider
    {
        public object GetPropertyObject(object data)
        {
            if (data == null)
                return null;

            // The checks run top to bottom and the first match returns, so an object that fits
            // more than one case gets the wrapper of the earliest one.
            if (data is Map) 
                return new MapProperties((data as Map));

            if (data is LegendTool)
                return new LegendToolProperties(data as LegendTool);

            if(data is DiscreteGridPointCoverageLayer)
                return new CurvilinearGridLayerProperties((DiscreteGridPointCoverageLayer)data);

            #region vector layers
            // A vector layer without a style skips this block and goes on to the later checks.
            if (data is VectorLayer && (data as VectorLayer).Style != null)
            {
                var vl = data as VectorLayer;
                // Geometry types are compared for exact equality, so a style whose type is, for
                // example, IMultiPoint matches none of these and gets the general
                // VectorLayerProperties.
                if (vl.Style.GeometryType == typeof(IPoint))
                {
                    return new VectorLayerPointProperties(vl);
                }
                if (vl.Style.GeometryType == typeof(IPolygon) || vl.Style.GeometryType == typeof(IMultiPolygon))
                {
                    return new VectorLayerPolygonProperties(vl);
                }
                if (vl.Style.GeometryType == typeof(ILineString) || vl.Style.GeometryType == typeof(IMultiLineString))
                {
                    return new VectorLayerLineProperties(vl);
                }
                return new VectorLayerProperties(vl);
            }
            #endregion
            #region vector styles
            if (data is VectorStyle)
            {
                var vs = data as VectorStyle;
                if (vs.GeometryType == typeof(IPoint))
                {
                    return new PointStyleProperties(vs);
                }
                if (vs.GeometryType == typeof(IPolygon) || vs.GeometryType == typeof(IMultiPolygon))
                {
                    return new PolygonStyleProperties(vs);
                }
                if (vs.GeometryType == typeof(ILineString) || vs.GeometryType == typeof(IMultiLineString))
                {
                    return new LineStyleProperies(vs);
                }
                return new VectorStyleProperties(data as VectorStyle);
            }
            #endregion
            #region propertybag
            // A property table already has the shape the property grid needs, so the object itself
            // is returned.
            if (data is ObraZo.Utils.PropertyBag.PropertyTable)
            {
                return data; //proxy
            }
            #endregion
            // A theme gets an empty object, which leaves the property grid with nothing to show.
            if (data is Theme)
                return new object();

            #region themeItem
            if (data is ThemeItem)
            {
                var ti = data as ThemeItem;
                // Only a vector style with point, polygon or line geometry gets a style wrapper.
                // Any other style, or none, falls through to ThemeItemProperties.
                if (ti.Style != null && ti.Style is VectorStyle)
                {
                    var vs = ti.Style as VectorStyle;
                    if (vs.GeometryType == typeof(IPoint))
                    {
                        return new PointStyleProperties(vs);
                    }
                    if (vs.GeometryType == typeof(IPolygon) || vs.GeometryType == typeof(IMultiPolygon))
                    {
                        return new PolygonStyleProperties(vs);
                    }
                    if (vs.GeometryType == typeof(ILineString) || vs.GeometryType == typeof(IMultiLineString))
                    {
                        return new LineStyleProperies(vs);
                    }
                }
                return new ThemeItemProperties(ti);
            }

            #endregion

            if (data is GdalRasterLayer)
            {
                return new GdalRasterLayerProperties((GdalRasterLayer)data);
            }

            if (data is IRegularGridCoverage)
            {
                // Time-dependent grids get their own properties class, and all other regular grids
                // get the plain one.
                if (((IRegularGridCoverage) data).IsTimeDependent)
                    return new RegularGridCoverageTimeDependentProperties((IRegularGridCoverage)data);

                return new RegularGridCoverageProperties((IRegularGridCoverage)data);
            }

            if (data is IRegularGridCoverageCell)
            {
                return new RegularGridCoverageCellProperties((IRegularGridCoverageCell)data);
            }

            if (data is GroupLayer)
            {
                return new LayerGroupProperties((GroupLayer)data);
            }

            if (data is FeatureDataRow)
            {
                return new FeatureDataRowProperties((FeatureDataRow)data);
            }

            // Null means there are no properties to show for this object.
            return null;
        }
    }
}
