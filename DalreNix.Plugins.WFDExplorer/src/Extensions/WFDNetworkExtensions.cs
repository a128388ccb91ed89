using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.EditActions;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class WFDNetworkExtensions
    {
        /// <summary>
        /// The tags of the nodes, each once (ignoring case), empty tags left out.
        /// </summary>
        public static IEnumerable<string> GetNodeTags(this IWFDNetwork network)
        {
            return network.WFDNodes.Select(n => n.Tag).Where(t => !string.IsNullOrEmpty(t)).Distinct(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The tags of the links, each once (ignoring case), empty tags left out.
        /// </summary>
        public static IEnumerable<string> GetLinkTags(this IWFDNetwork network)
        {
            return network.WFDLinks.Select(l => l.Tag).Where(t => !string.IsNullOrEmpty(t)).Distinct(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks the data of the network for the water flow, water quality and/or ecology models in
        /// the periods its data are given for; the findings are logged.
        /// </summary>
        public static bool IsValid(this IWFDNetwork network, bool checkWaterFlowData, bool checkWaterQualityData, bool checkEcologyData, ISubstance waterSubstance)
        {
            return WFDNetworkChecker.ValidateWFDNetwork(network, checkWaterFlowData, checkWaterQualityData, checkEcologyData, waterSubstance);
        }

        /// <summary>
        /// The change is the end of an edit of the nodes of the network.
        /// </summary>
        public static bool NodesChanged(this IWFDNetwork network, object sender, PropertyChangedEventArgs e)
        {
            return EditEnded(network, sender, e, WFDNetworkEditActionType.Nodes);
        }

        /// <summary>
        /// The change is the end of an edit of the links of the network.
        /// </summary>
        public static bool LinksChanged(this IWFDNetwork network, object sender, PropertyChangedEventArgs e)
        {
            return EditEnded(network, sender, e, WFDNetworkEditActionType.Links);
        }

        private static bool EditEnded(IWFDNetwork network, object sender, PropertyChangedEventArgs e, WFDNetworkEditActionType type)
        {
            if (network == null || !ReferenceEquals(sender, network) || e.PropertyName != "IsEditing" || network.IsEditing)
            {
                return false;
            }
            var editAction = network.CurrentEditAction as WFDNetworkEditAction;
            return editAction != null && editAction.Type == type;
        }
    }
}
