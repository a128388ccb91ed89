using System;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;
using SharpMap.Data.Providers;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    /// <summary>
    /// Keeps a point cloud as the result of its spatial operations: the operations work on a copy
    /// of the points, and their output points are copied into it.
    /// </summary>
    [Entity]
    public class PointCloudSpatialOperationValueConverter : SpatialOperationSetValueConverter
    {
        protected PointCloudSpatialOperationValueConverter()
        {
        }

        public PointCloudSpatialOperationValueConverter(Type pointCloudType) : base(typeof(IPointValue))
        {
        }

        public override Type OperationDataType
        {
            get { return typeof(IPointCloud); }
        }

        protected override void CopyValues(IFeatureProvider source, object target)
        {
            var pointCloud = (IPointCloud) target;
            pointCloud.PointValues = source.Features.OfType<IPointValue>().Select(p => (IPointValue) ((ICloneable) p).Clone()).ToList();
        }

        protected override IFeatureProvider CreateFeatureProvider(object data)
        {
            return new PointCloudFeatureProvider { PointCloud = (IPointCloud) data };
        }

        public override object DeepClone()
        {
            throw new NotImplementedException(Resources.PointCloudSpatialOperationValueConverter_DeepClone_Clone_should_be_implemented___);
        }
    }
}
