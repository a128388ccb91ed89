/*
 * Activates the map's line-drawing tool, the first StatefulNewLineTool that does not close its
 * line. The command is enabled only when that tool exists and a layer is selected.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap;
using SharpMap.Api.Layers;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.SpatialOperations;


namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class DrawLineCommand : MapViewCommand
    {
        protected override void OnExecute(params object[] arguments)
        {
            if (MapTool != null)
            {
                MapView.MapControl.ActivateTool(MapTool);
            }

            base.OnExecute(arguments);
        }

        protected override IMapTool MapTool
        {
            get
            {
                // Filtering on CloseLine being false separates this tool from the closed-line tool
                // used for polygons.
                return MapView != null ? MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => !t.CloseLine) : null;
            }
        }

        public override bool Enabled
        {
            get
            {
                // GetSelectedLayer is invoked without a null check, so it must be assigned before
                // Enabled is read.
                return base.Enabled && MapTool != null && GetSelectedLayer() != null;
            }
        }

        public Func<ILayer> GetSelectedLayer { get; set; }
    }
}
