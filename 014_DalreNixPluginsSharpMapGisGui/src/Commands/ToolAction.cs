using ObraZo.Utils.Reflection;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using DalreNix.Plugins.SharpMapGis.Helpers;
using log4net;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using ThreadPool=ObraZo.Utils.Threading.ThreadPool;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands
{
    /// <summary>
    /// The two ways a tool command can be triggered: activation or execution.
    /// </summary>
    public enum ToolAction
    {
        Activate,
        Execute
    }
}
