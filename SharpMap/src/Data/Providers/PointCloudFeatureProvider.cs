using System.Collections;
using System.Collections.Generic;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;

namespace SharpMap.Data.Providers
{
    /// <summary>
    /// The point values of a point cloud as features; a new provider holds a new, empty cloud.
    /// </summary>
    public class PointCloudFeatureProvider : FeatureCollection
    {
        private IPointCloud pointCloud;

        public PointCloudFeatureProvider()
        {
            FeatureType = typeof(IPointValue);
            PointCloud = new PointCloud();
        }

        public virtual IPointCloud PointCloud
        {
            get { return pointCloud; }
            set
            {
                pointCloud = value;
                Features = pointCloud != null ? (IList) pointCloud.PointValues : new List<IPointValue>();
            }
        }

        /// <summary>
        /// The system of the point cloud, which is kept equal to that of the provider.
        /// </summary>
        public override ICoordinateSystem CoordinateSystem
        {
            get { return base.CoordinateSystem; }
            set
            {
                base.CoordinateSystem = value;
                if (pointCloud != null && value != null)
                {
                    pointCloud.CoordinateSystem = value;
                }
            }
        }
    }
}
