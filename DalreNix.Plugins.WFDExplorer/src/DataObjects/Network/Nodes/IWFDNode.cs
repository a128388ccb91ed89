/*
 * Adds a calculation id, long name, tag and read-only type name to the network node contract.
 */
using GeoAPI.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
    public interface IWFDNode : INode
    {
        int CalculationId { get; set; }

        string LongName { get; set; }

        string Tag { get; set; }

        string TypeName { get; }
    }
}
