/*
 * Feeds the point values of a point cloud to the .xyz writing of XyzFileExporter; any IPointCloud
 * qualifies, even one without points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using log4net;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes the points of a point cloud with their values to an .xyz file.
    /// </summary>
    public class PointCloudExporter : XyzFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PointCloudExporter));

        public override IEnumerable<Type> SourceTypes()
        {
            yield return typeof(IPointCloud);
        }

        public override bool CanExportFor(object item)
        {
            return item is IPointCloud;
        }

        protected override IEnumerable<IPointValue> GetPointValues(object item)
        {
            // A null PointValues becomes an empty sequence, so this never returns null.
            return ((IPointCloud) item).PointValues ?? Enumerable.Empty<IPointValue>();
        }

        protected override bool CheckObject(object item)
        {
            if (!(item is IPointCloud))
            {
                Log.ErrorFormat("Cannot export {0}: it is no point cloud.", item);
                return false;
            }
            return true;
        }
    }
}
