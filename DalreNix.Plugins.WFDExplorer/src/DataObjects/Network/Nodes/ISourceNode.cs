/*
 * Defines the contract for a network node that holds emission sources, with its volume, horizontal
 * surface and dimensional data. DimensionalDataType says whether that data is constant or time
 * dependent. Sources is an evented list whose reference cannot be replaced, while point and
 * diffuse sources are read as plain sequences.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
    public enum DimensionalDataType
    {
        [Description("Constant")]
        Constant,
        [Description("Time dependent")]
        TimeDependent
    }

    /// <summary>
    /// Through IRepository of ISource, the node also acts as a store of its own sources.
    /// </summary>
    public interface ISourceNode : IWFDNode, IRepository<ISource>
    {
        DimensionalDataType DimensionalDataType { get; set; }

        float Volume { get; set; }

        float HorizontalSurface { get; set; }

        IEventedList<DimensionalDataDefinition> DimensionalDataDefinitions { get; set; }

        IEventedList<ISource> Sources { get; }

        IEnumerable<PointSource> PointSources { get; }

        IEnumerable<DiffuseSource> DiffuseSources { get; }

    }
}
