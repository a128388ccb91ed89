/*
 * Returns the SpatialOperationSetValueConverter of a data item, or builds one when the item has no
 * value converter yet. The converter kind follows the item's value, and point clouds are checked
 * before coverages. A new converter gets the value as ConvertedValue, its operation set is renamed
 * when a name is given, and it is stored on the item so that later calls return it.
 */
using System;
using GeoAPI.Extensions.Coverages;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Properties;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    /// <summary>
    /// Gives the spatial operation set kept with a data item holding a coverage or point cloud: the
    /// value converter of the item, made (and set on the item) when it has none.
    /// </summary>
    public static class SpatialOperationValueConverterFactory
    {
        public static SpatialOperationSetValueConverter GetOrCreateSpatialOperationValueConverter(IDataItem dataItem, string name = null)
        {
            // An existing spatial operation converter is returned unchanged, and name is then
            // ignored.
            var existing = dataItem.ValueConverter as SpatialOperationSetValueConverter;
            if (existing != null)
            {
                return existing;
            }
            // A value converter of any other kind is never replaced.
            if (dataItem.ValueConverter != null)
            {
                throw new InvalidOperationException(Resources.SpatialOperationValueConverterFactory_GetOrCreateSpatialOperationValueConverter_Cannot_replace_value_converter_with_spatial_operationSet_value_converter);
            }

            var value = dataItem.Value;
            SpatialOperationSetValueConverter converter;
            // Point cloud is tested first, so a value that is both a point cloud and a coverage
            // gets a point cloud converter.
            if (value is IPointCloud)
            {
                converter = new PointCloudSpatialOperationValueConverter(value.GetType());
            }
            else if (value is ICoverage)
            {
                converter = new CoverageSpatialOperationValueConverter(value.GetType());
            }
            else
            {
                throw new ArgumentException(string.Format("Data item {0} holds no coverage or point cloud", dataItem.Name));
            }

            converter.ConvertedValue = value;
            if (name != null)
            {
                ((INameable) converter.SpatialOperationSet).Name = name;
            }
            // Storing the converter on the item makes the next call take the early return above.
            dataItem.ValueConverter = converter;
            return converter;
        }
    }
}
