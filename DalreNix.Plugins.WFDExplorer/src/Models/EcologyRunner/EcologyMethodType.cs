/*
 * The ecology calculation methods on offer: two PUNN versions, decision trees and two neural
 * network versions, each labeled by a Description.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.Models.EcologyRunner
{
    public enum EcologyMethodType
    {
        [Description("PUNN v1")]
        PUNN1,

        [Description("PUNN v3")]
        PUNN3,

        [Description("Decision trees")]
        DecisionTrees,

        [Description("Neural network v3")]
        NeuralNetwork3,

        [Description("Neural network v4")]
        NeuralNetwork4
    }
}
