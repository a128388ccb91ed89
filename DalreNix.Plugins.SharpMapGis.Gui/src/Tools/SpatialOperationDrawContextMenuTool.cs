/*
 * Builds right-click menu entries on the map from commands handed in by the owner: the four input
 * commands come first, then one entry per operation command, and each entry runs its command when
 * clicked. A command's Enabled and Checked state is read once, when the menu is built, and only
 * entries whose command was enabled at that moment are returned. The tool takes part only while
 * the plugin instance exists and has spatial operations switched on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Commands;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Geometries;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tools
{
    /// <summary>
    /// Offers the spatial operation input of the map (draw a polygon or line, add sample points,
    /// import samples) and the operations on operation sets in the map's right-click menu, as the
    /// spatial operations group of the ribbon does.
    /// </summary>
    internal class SpatialOperationDrawContextMenuTool : MapTool
    {
        /// <summary>
        /// The commands are set by the owner and only read here. All of them, and the
        /// OperationCommands list, need to be set before the menu is requested, because every one
        /// is dereferenced when the items are built.
        /// </summary>
        public DrawPolygonCommand DrawPolygonCommand { private get; set; }
        public DrawLineCommand DrawLineCommand { private get; set; }
        public AddSamplesCommand AddSamplesCommand { private get; set; }
        public ImportSamplesCommand ImportSamplesCommand { private get; set; }
        public IList<SpatialOperationCommandBase> OperationCommands { private get; set; }

        public override bool AlwaysActive
        {
            get { return true; }
        }

        public override bool Enabled
        {
            get { return SharpMapGisGuiPlugin.Instance != null && SharpMapGisGuiPlugin.Instance.SpatialOperationsEnabled; }
        }

        public override IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition)
        {
            var items = new List<MapToolContextMenuItem>
                            {
                                CreateItem(DrawPolygonCommand, Resources.Ribbon_ToolTip_DrawPolygon, Resources.polygon),
                                CreateItem(DrawLineCommand, Resources.Ribbon_ToolTip_DwawLine, Resources.linetool),
                                CreateItem(AddSamplesCommand, Resources.Ribbon_ToolTip_AddSamplePoints, Resources.points),
                                CreateItem(ImportSamplesCommand, Resources.ImportSamplesCommand_GetOperationPrefix_Import_samples, Resources.document_Import1)
                            };
            // Operation commands follow the input commands, in list order; an empty list adds
            // nothing.
            items.AddRange(OperationCommands.Select(c => CreateItem(c, GetText(c), Resources.operation_large)));
            // Disabled entries are dropped rather than shown greyed out, so the menu lists only
            // what can run now.
            return items.Where(i => i.MenuItem.Enabled);
        }

        private static string GetText(SpatialOperationCommandBase command)
        {
            if (command is CopyToSamplesCommand)
            {
                return Resources.Ribbon_Button_Header_CopyToSamples;
            }
            if (command is CopyToSpatialDataCommand)
            {
                return Resources.Ribbon_Button_Header_CopyToSpatialData;
            }
            // Any command other than the two copy commands gets the merge header.
            return Resources.Ribbon_Button_Header_MergeSpatialData;
        }

        private static MapToolContextMenuItem CreateItem(MapViewCommand command, string text, System.Drawing.Image image)
        {
            // The click handler captures the command, so a click runs the command as it is at
            // click time, while Enabled and Checked keep their values from when the menu was
            // built.
            return new MapToolContextMenuItem
                       {
                           Priority = 2,
                           MenuItem = new ToolStripMenuItem(text, image, (s, e) => command.Execute()) { Enabled = command.Enabled, Checked = command.Checked }
                       };
        }
    }
}
