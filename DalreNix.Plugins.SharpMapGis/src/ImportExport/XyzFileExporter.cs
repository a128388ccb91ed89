using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using log4net;
using ObraZo.Shell.Core;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Base of the exporters writing points with a value to an .xyz file (a line "x y value" per
    /// point): a derived exporter gives the points of an item and checks whether it can export it.
    /// </summary>
    public abstract class XyzFileExporter : IFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(XyzFileExporter));

        public virtual string Name
        {
            get { return Resources.PointCloudExporter_Name_Points_to_XYZ_file; }
        }

        public virtual string Category
        {
            get { return Resources.PointCloudExporter_Category_Feature_geometry; }
        }

        public virtual string FileFilter
        {
            get { return string.Format("{0} (*.xyz)|*.xyz", Resources.PointCloudExporter_FileFilter_XYZ_file); }
        }

        public virtual Bitmap Icon
        {
            get { return Resources.points; }
        }

        public abstract IEnumerable<Type> SourceTypes();

        public abstract bool CanExportFor(object item);

        /// <summary>
        /// The points of the item to write.
        /// </summary>
        protected abstract IEnumerable<IPointValue> GetPointValues(object item);

        /// <summary>
        /// Whether the item can be written, logging why not.
        /// </summary>
        protected abstract bool CheckObject(object item);

        public virtual bool Export(object item, string path)
        {
            if (!CheckObject(item))
            {
                return false;
            }
            try
            {
                new XyzFile().Write(path, GetPointValues(item).ToList());
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Could not write {0}: {1}", path, e.Message);
                return false;
            }
        }
    }
}
