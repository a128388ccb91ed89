/*
 * Switches the map control to the surface water unit tool held by the schematic network editor
 * tool. Enabled needs a map control, an editor tool that allows adding surface water units, and
 * that sub-tool. Checked also needs the sub-tool to be active, and OnExecute activates it.
 */
using DalreNix.Plugins.SharpMapGis.Gui.Commands;
using DalreNix.Plugins.WFDExplorer.Forms.Tools;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.WFDExplorer.Commands
{
    public class SchematicNetworkAddSurfaceWaterUnitCommand : MapViewCommand
    {
        public override bool Enabled
        {
            get
            {
                if (MapView == null || MapView.MapControl == null)
                {
                    return false;
                }

                var tool = MapView.MapControl.GetToolByType<SchematicNetworkEditorMapTool>();
                return tool != null && tool.CanAddSurfaceWaterUnit && tool.NewSurfaceWaterUnitTool != null;
            }
        }

        public override bool Checked
        {
            get
            {
                if (!Enabled)
                {
                    return false;
                }
                var tool = MapView.MapControl.GetToolByType<SchematicNetworkEditorMapTool>();
                // Reports checked only while the surface water unit tool is active, so the command
                // follows the map control's current tool.
                return tool != null && tool.NewSurfaceWaterUnitTool != null && tool.NewSurfaceWaterUnitTool.IsActive;
            }
        }

        protected override void OnExecute(params object[] arguments)
        {
            var tool = MapView.MapControl.GetToolByType<SchematicNetworkEditorMapTool>();
            MapView.MapControl.ActivateTool(tool.NewSurfaceWaterUnitTool);
        }
    }
}
