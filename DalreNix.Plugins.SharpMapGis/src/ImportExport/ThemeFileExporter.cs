/*
 * Offers to export any layer that has a theme, and writes that theme to the chosen path through
 * ThemeFile.Write. CanExportFor and Export apply the same condition, so an item that was offered
 * also passes Export. Exceptions from ThemeFile.Write are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using log4net;
using ObraZo.Shell.Core;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes the legend settings of a layer with a theme to a legend file (see <see cref="ThemeFile"/>).
    /// </summary>
    public class ThemeFileExporter : IFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ThemeFileExporter));

        public string Name
        {
            get { return Resources.ThemeFileExporter_Name_Legend_settings_exporter; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public bool Export(object item, string path)
        {
            var layer = item as ILayer;
            // An item that is not a layer, or a layer without a theme, is refused with a logged
            // error rather than an exception.
            if (layer == null || layer.Theme == null)
            {
                Log.ErrorFormat("Cannot export the legend of {0}: it is no layer with a theme.", item);
                return false;
            }
            ThemeFile.Write(path, layer.Theme);
            return true;
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(ILayer);
        }

        public string FileFilter
        {
            // The filter pattern is built from ThemeFile.Extension, so it follows that extension.
            get { return string.Format("{0} (*.{1})|*.{1}", Resources.ThemeFileExporter_FileFilter_DalreNix_legend_files, ThemeFile.Extension); }
        }

        public Bitmap Icon
        {
            get { return null; }
        }

        public bool CanExportFor(object item)
        {
            var layer = item as ILayer;
            return layer != null && layer.Theme != null;
        }
    }
}
