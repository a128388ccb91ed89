/*
 * Database-keyed record pairing a cluster name with a control variable name.
 */
using ObraZo.Utils.Data;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    public class ControlVariableClusterCombination : Unique<long>
    {
        public string ClusterName { get; set; }
        public string ControlVariableName { get; set; }
    }
}
