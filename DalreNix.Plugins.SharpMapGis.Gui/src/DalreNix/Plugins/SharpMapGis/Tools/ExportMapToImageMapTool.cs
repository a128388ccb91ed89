/*
 * Adds two right-click entries to a map: one zooms the map to its full extents, the other saves
 * the control's current image through a dialog. Clicking the export entry and calling Execute
 * directly follow the same path, because the click handler only forwards to Execute.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.SharpMapGis.Properties;
using GeoAPI.Geometries;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.SharpMapGis.Tools
{
    /// <summary>
    /// Class representing a map export tool
    /// </summary>
    public class ExportMapToImageMapTool : MapTool
    {
        ///<summary>
        /// Tool always active?
        ///</summary>
        public override bool AlwaysActive
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the context menu items of this map export tool.
        /// </summary>
        /// <param name="worldPosition">The world position.</param>
        /// <returns>The context menu items.</returns>
        public override IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition)
        {
            string exportMapString = Resources.ExportMapToImageMapTool_OnBeforeContextMenu_Export_map_as_image;
            var exportMapItem = new ToolStripMenuItem(exportMapString, Resources.exportIcon, ExportMapEventHandler);

            // The lambda reads Map when the entry is clicked, not when the menu is built, so it
            // zooms whichever map the tool holds at that moment.
            var zoomToExtentsItem = new ToolStripMenuItem(Resources.ExportMapToImageMapTool_GetContextMenuItems_Zoom_to_extents, Resources.MapZoomToExtentsImage,
                                                          (s, e) => Map.ZoomToExtents());

            return new[]
                       {
                           new MapToolContextMenuItem
                               {
                                   // Both entries carry priority 4, so priority alone does not
                                   // order them against each other.
                                   Priority = 4,
                                   MenuItem = zoomToExtentsItem
                               },
                           new MapToolContextMenuItem
                               {
                                   Priority = 4,
                                   MenuItem = exportMapItem
                               }
                       };
        }

        /// <summary>
        /// This is the click handler passed to the export menu item, so choosing that entry runs
        /// Execute.
        /// </summary>
        private void ExportMapEventHandler(object sender, System.EventArgs e)
        {
            Execute();
        }

        /// <summary>
        /// Executes this map export tool.
        /// </summary>
        public override void Execute()
        {
            // Passes the control's Image property to the helper, which shows the save dialog
            // itself.
            ExportImageHelper.ExportWithDialog(MapControl.Image);
        }
    }
}
