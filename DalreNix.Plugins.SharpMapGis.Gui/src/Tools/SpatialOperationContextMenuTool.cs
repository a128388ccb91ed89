/*
 * Builds the map context menu for seven spatial-operation commands, which are injected through
 * write-only properties before the menu is requested. Each entry runs its command on the features
 * selected in the map. Entries whose command is not enabled for that selection are dropped. The
 * tool's own Enabled state depends on the plugin singleton.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Collections.Extensions;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Geometries;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tools
{
    internal class SpatialOperationContextMenuTool : MapTool
    {
        /// <summary>
        /// The private getters let only this tool read the commands. All seven must be assigned
        /// before GetContextMenuItems runs, otherwise building an entry dereferences a null
        /// command.
        /// </summary>
        public CropCommand CropCommand { private get; set; }
        public EraseCommand EraseCommand { private get; set; }
        public SetValueCommand SetValueCommand { private get; set; }
        public GradientOperationCommand GradientOperationCommand { private get; set; }
        public InterpolateCommand InterpolateCommand { private get; set; }
        public ContourCommand ContourCommand { private get; set; }
        public SmoothingCommand SmoothingCommand { private get; set; }

        public override bool AlwaysActive
        {
            get { return true; }
        }

        public override bool Enabled
        {
            // The singleton is null-checked first, so the tool reports disabled when no plugin
            // instance exists.
            get { return SharpMapGisGuiPlugin.Instance != null && SharpMapGisGuiPlugin.Instance.SpatialOperationsEnabled; }
        }

        /// <summary>
        /// SelectedFeaturesInMap is read once to set Enabled when the menu is built and again
        /// inside the click lambda. The command therefore receives the selection as it is at click
        /// time.
        /// </summary>
        private MapToolContextMenuItem CreateContextMenuForCommand(SpatialOperationCommandBase command, string text, Image icon)
        {
            return new MapToolContextMenuItem
                       {
                           Priority = 3,                           
                           MenuItem = new ToolStripMenuItem(text, icon, ((s, e) => command.Execute(new object[] { command.SelectedFeaturesInMap })))
                                          {Enabled = command.EnabledForSelection(command.SelectedFeaturesInMap)}
                       };
        }

        public override IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition)
        {
            var list = new List<MapToolContextMenuItem>
                           {
                               CreateContextMenuForCommand(CropCommand, "Crop", Resources.crop),
                               CreateContextMenuForCommand(EraseCommand, "Delete", Resources.eraser),
                               CreateContextMenuForCommand(SetValueCommand, "Set value", Resources.paintcan),
                               CreateContextMenuForCommand(GradientOperationCommand, "Gradient", Resources.gradient),
                               CreateContextMenuForCommand(InterpolateCommand, "Interpolate", Resources.grid_2d),
                               CreateContextMenuForCommand(ContourCommand, "Contour", Resources.pipette),
                               CreateContextMenuForCommand(SmoothingCommand, "Smoothing", Resources.contrast_low)
                           };

            // Drops disabled entries. For example, if only Crop and Delete are enabled for the
            // selection, the caller gets just those two. Where is lazy, so the filter runs when
            // the caller enumerates the result.
            return list.Where(mi => mi.MenuItem.Enabled);
        }
    }
}
