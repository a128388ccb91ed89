/*
 * Imports legend settings onto an existing layer only: the file is read into the layer's current
 * theme in place, and that same layer is returned. CanImportOn and ImportItem both require a layer
 * with a theme, and CanImportOnRootLevel reports false, because there is nothing to create at the
 * root. No view is opened afterwards; the layer is flagged for redrawing instead.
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
    /// Reads legend settings from a legend file (see <see cref="ThemeFile"/>) into the theme of the
    /// layer it is imported on.
    /// </summary>
    public class ThemeFileImporter : IFileImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ThemeFileImporter));

        public string Name
        {
            get { return Resources.ThemeFileImporter_Name_Legend_Settings; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public Bitmap Image
        {
            get { return null; }
        }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof(ILayer); }
        }

        public bool CanImportOn(object targetObject)
        {
            var layer = targetObject as ILayer;
            return layer != null && layer.Theme != null;
        }

        public bool CanImportOnRootLevel
        {
            get { return false; }
        }

        public string FileFilter
        {
            get { return string.Format("{0} (*.{1})|*.{1}", Resources.ThemeFileImporter_FileFilter_DalreNix_legend_files, ThemeFile.Extension); }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public bool OpenViewAfterImport
        {
            get { return false; }
        }

        public object ImportItem(string path, object target = null)
        {
            var layer = target as ILayer;
            // Without a suitable target nothing is read and null is returned.
            if (layer == null || layer.Theme == null)
            {
                Log.ErrorFormat("Legend settings are imported into a layer with a theme, not into {0}.", target);
                return null;
            }
            // ThemeFile.Read changes the theme passed to it and returns a count, which is logged
            // as the number of legend items set.
            var count = ThemeFile.Read(path, layer.Theme);
            Log.InfoFormat("{0} legend items of layer {1} set from {2}", count, layer.Name, path);
            // The theme was changed in place, so the layer is marked to be rendered again.
            layer.RenderRequired = true;
            return layer;
        }
    }
}
