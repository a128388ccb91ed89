using System;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    /// <summary>
    /// Keeps the spatial operations of a point cloud of a data item: the set works on a copy of
    /// the points, and its output points become the points of the data item's point cloud.
    /// </summary>
    public class PointCloudSpatialOperationSetValueConverter : SpatialOperationSetValueConverter
    {
        public PointCloudSpatialOperationSetValueConverter()
        {
        }

        public PointCloudSpatialOperationSetValueConverter(Type featureType) : base(featureType)
        {
        }

        public override Type OperationDataType
        {
            get { return typeof(IPointCloud); }
        }

        protected override void CopyValues(IFeatureProvider source, object target)
        {
            ((IPointCloud) target).PointValues = source.Features.OfType<IPointValue>().Select(p => (IPointValue) ((ICloneable) p).Clone()).ToList();
        }

        protected override IFeatureProvider CreateFeatureProvider(object data)
        {
            return new PointCloudFeatureProvider { PointCloud = (IPointCloud) data };
        }

        public override object DeepClone()
        {
            var clone = new PointCloudSpatialOperationSetValueConverter { SpatialOperationSet = (ISpatialOperationSet) ((ICloneable) SpatialOperationSet).Clone() };
            clone.LoadConvertedValue(ConvertedValue);
            return clone;
        }
    }
}
