/*
 * Activates the first StatefulNewLineTool that closes its line, and is enabled only when that tool
 * exists and a layer is selected.
 */
using System;
using System.Linq;
using SharpMap.Api.Layers;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class DrawPolygonCommand : MapViewCommand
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
                return MapView != null ? MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => t.CloseLine) : null;
            }
        }

        public override bool Enabled
        {
            get
            {
                // GetSelectedLayer is invoked directly, so it must be assigned before Enabled is
                // read.
                return base.Enabled && MapTool != null && GetSelectedLayer() != null;
            }
        }

        public Func<ILayer> GetSelectedLayer { get; set; }
    }
}
