/*
 * Turns GIS data objects into map layers. CreateLayer tests the data's type in a fixed order:
 * unstructured grid, then coverage, then point cloud. Each test has its own construction and
 * returns at once; data matching none of them gets null. CanCreateLayerFor is a separate list of
 * type tests that never calls CreateLayer. The provider never reports child objects.
 */
using System.Collections;
using System.Collections.Generic;
using ObraZo.Shell.Gui;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api.Layers;
using SharpMap.Editors;
using SharpMap;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    public class SharpMapLayerProvider : IMapLayerProvider
    {
        #region IMapLayerProvider Members

        /// <summary>
        /// Create layer for data object
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parentData"></param>
        /// <returns></returns>
        public ILayer CreateLayer(object data, object parentData)
        {
            // This test comes before the coverage branch, so an UnstructuredGrid gets the grid
            // layer even if it would also pass a later type test.
            if(data is UnstructuredGrid)
            {
                var unstructuredGrid = (UnstructuredGrid) data;

                // The grid layer gets a read-only name and a new FeatureEditor of its own.
                var mapLayer = new UnstructuredGridLayer
                                   {
                                       Grid = unstructuredGrid,
                                       NameIsReadOnly = true, 
                                       FeatureEditor = new FeatureEditor()
                                   };

                return mapLayer; 
            }
            if (data is ICoverage)
            {
                var coverage = (ICoverage)data;
                var mapLayer = SharpMapLayerFactory.CreateMapLayerForCoverage(coverage, null);
                // Only Route coverages start visible. For example, a regular grid coverage gets
                // Visible = false and stays hidden until something switches it on.
                mapLayer.Visible = coverage is Route;
                return mapLayer;
            }
            else
            {
                if (data is PointCloud)
                {
                    var pointCloud = (PointCloud) data;
                    // A point cloud is wrapped in a feature provider and turned into a generic
                    // layer, which then takes the cloud's Name.
                    var pointCloudFeatureProvider = new SharpMap.Data.Providers.PointCloudFeatureProvider();
                    pointCloudFeatureProvider.PointCloud = pointCloud;
                    var mapLayer = SharpMapLayerFactory.CreateLayer(pointCloudFeatureProvider);
                    mapLayer.Name = pointCloud.Name;
                    return mapLayer;
                }
            }

            // Data matching none of the three tests ends here, so callers must handle a null
            // layer.
            return null;
        }

        /// <summary>
        /// Ignores parentObject and returns true when data is an instance of any listed interface
        /// or class.
        /// </summary>
        public bool CanCreateLayerFor(object data, object parentObject)
        {
            //currently we can display all our core gis data in a map. 
            return data is INetworkCoverage || 
                data is IFeatureCoverage || 
                data is ICurveCoverage || 
                data is IRegularGridCoverage ||
                data is PointCloud ||
                data is UnstructuredGrid ||
                data is UnstructuredGridVertexCoverage ||
                data is UnstructuredGridCellCoverage ||
                data is UnstructuredGridFlowLinkCoverage ||
                data is UnstructuredGridEdgeCoverage;
        }

        /// <summary>
        /// Returns child layer objects for a given object
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerable<object> ChildLayerObjects(object data)
        {
            // Yields an empty sequence, so this provider never supplies child layer objects.
            yield break;
        }
        #endregion
    }
}
