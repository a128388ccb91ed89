/*
 * Collects every flow on the links entering or leaving a node, across all years and periods.
 */
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class WFDNodeExtensions
    {
        public static IEnumerable<Flow> GetInboundFlowsBy(this IWFDNode wfdNode)
        {
            // Cast throws if any branch is not an IWFDLink.
            var incomingLinks = wfdNode.IncomingBranches.Cast<IWFDLink>();
            // ToList returns a snapshot of the flows taken at the time of the call.
            return incomingLinks.SelectMany(link => link.Flows).ToList();
        }

        public static IEnumerable<Flow> GetOutboundFlowsBy(this IWFDNode wfdNode)
        {
            var outgoingLinks = wfdNode.OutgoingBranches.Cast<IWFDLink>();
            return outgoingLinks.SelectMany(link => link.Flows).ToList();
        }
    }
}
