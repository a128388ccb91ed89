/*
 * Reads an XYZ file into point values. With no target, it returns them as a new PointCloud named
 * after the file. Otherwise it replaces the contents of a list of PointFeature, given directly or
 * as the value of an IDataItem. When GetRegion supplies a region, the list change is wrapped in
 * BeginEdit and EndEdit so it forms one edit action. Progress is reported in two steps through
 * ProgressChanged when a handler is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Editing;
using DalreNix.Plugins.SharpMapGis.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using SharpMap;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Imports a point cloud into <see cref="IList{PointFeature}"/>
    /// </summary>
    public class PointCloudImporter : MapFeaturesImporterBase
    {
        private static readonly Bitmap icon = Resources.points;

        public override string Name
        {
            get { return Resources.PointCloudImporter_Name_Points_from_XYZ_file; }
        }

        public override string Category
        {
            get { return null; }
        }

        public override Bitmap Image { get { return icon; } }

        public override IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof(IList<PointFeature>); }
        }

        public override bool CanImportOnRootLevel
        {
            get { return true; }
        }

        public override string FileFilter
        {
            get { return string.Format("{0} (*.xyz)|*.xyz", Resources.PointCloudImporter_FileFilter_XYZ_file); }
        }

        public override string TargetDataDirectory { get; set; }

        public override bool ShouldCancel { get; set; }

        public override ImportProgressChangedDelegate ProgressChanged { get; set; }

        public override bool OpenViewAfterImport
        {
            get { return false; }
        }

        /// <summary>
        /// In case a region is known to which the features that are read should be added,
        /// this function can be used to get access to the region. For instance, the larger
        /// owning <see cref="IDataItem"/> may be useful to obtain, or a <see cref="IRegion"/>.
        /// </summary>
        public Func<IList<PointFeature>, IRegion> GetRegion { get; set; }

        protected override object OnImportItem(string path, object target = null)
        {
            // The whole file is read into memory before the target is touched.
            var pointCloud = new SharpMap.XyzFile()
                .Read(path)
                .Select(s => new PointValue
                {
                    Geometry = new NetTopologySuite.Geometries.Point(s.X, s.Y),
                    Value = s.Value
                })
                .OfType<IPointValue>()
                .ToList();

            if (target == null)
            {
                return new PointCloud
                {
                    Name = Path.GetFileName(path),
                    PointValues = pointCloud
                };
            }

            var dataitem = target as IDataItem;
            // When the target is a data item, the list is taken from its value.
            var targetList = dataitem != null ? dataitem.Value as IList<PointFeature> : target as IList<PointFeature>;
            // Any other kind of target returns null and leaves everything unchanged.
            if (targetList == null)
            {
                return null;
            }

            // GetRegion is optional; without it, or if it returns null, no edit action is started.
            var region = (GetRegion != null) ? GetRegion(targetList) : null;
            if (region != null)
            {
                region.BeginEdit(new DefaultEditAction(Resources.PointCloudImporter_OnImportItem_Adding_points));
            }

            UpdateProgress(string.Format(Resources.PointCloudImporter_OnImportItem_Importing__0__point_features, pointCloud.Count), 1, 2);

            // Existing features are replaced, not appended to.
            targetList.Clear();

            for (var i = 0; i < pointCloud.Count; i++)
            {
                // Progress text is refreshed at i = 0, 1000, 2000 and so on, while the step stays
                // at 1 of 2.
                if ((i % 1000) == 0)
                {
                    UpdateProgress(string.Format(Resources.PointCloudImporter_OnImportItem_Importing_point_features____0_____1__, i, pointCloud.Count), 1, 2);
                }

                // Only the geometry is copied; the Z value read from the file is not kept on the
                // feature.
                targetList.Add(new PointFeature { Geometry = pointCloud[i].Geometry });
            }

            UpdateProgress(string.Format(Resources.PointCloudImporter_OnImportItem_Finished_importing__0__point_features, pointCloud.Count), 2, 2);
            if (region != null)
            {
                region.EndEdit();
            }
            
            // The target list has been filled in place, yet null is returned in this case too.
            return null;
        }

        private void UpdateProgress(string text, int current, int total)
        {
            // With no handler attached, progress is not reported.
            if (ProgressChanged == null)
            {
                return;
            }

            ProgressChanged(text, current, total);
        }
    }
}
