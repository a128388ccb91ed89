/*
 * Defines ToolAction, a two-value enum that tells activating apart from executing.
 */
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using log4net;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands
{
    public enum ToolAction
    {
        Activate,
        Execute
    }
}
