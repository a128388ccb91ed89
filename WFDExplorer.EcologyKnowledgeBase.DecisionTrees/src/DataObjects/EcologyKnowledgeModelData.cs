/*
 * Holds the decision-tree knowledge after import: split rules, leaf results, and the water types,
 * metrics and control variables they refer to. EcologyModelImporter fills the lists after
 * construction, and EcologyKnowledgeModel reads them. Rules are linked to each other and to
 * variables by string names, not by object references.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Data;
using WFDExplorer.EcologyKnowledgeBase;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    /// <summary>
    /// One leaf of a tree. NodeId is matched against cluster + "_" + metric + "_" + leaf name, so
    /// cluster "R1", metric "M" and leaf "E3" give "R1_M_E3". Ekr becomes the metric's score, N its
    /// Number, and Dev its Dev.
    /// </summary>
    public class EndNodeRule : Unique<long>
    {
        public string NodeId { get; set; }
        public float Ekr { get; set; }
        public int N { get; set; }
        public float Dev { get; set; }
    }

    /// <summary>
    /// One split node. Rows sharing ClusterName and MetricName form one tree, and DecisionNode is
    /// this node's name. A control value below ControlValue leads to LowerNode, and an equal or
    /// higher value leads to HigherNode.
    /// </summary>
    public class KnowledgeRule : Unique<long>
    {
        public string ClusterName { get; set; }
        public string MetricName { get; set; }
        public string DecisionNode { get; set; }
        public string ControlVariable { get; set; }
        public float ControlValue { get; set; }
        public string HigherNode { get; set; }
        public string LowerNode { get; set; }
    }

    public class EcologyKnowledgeModelData : Unique<long>
    {
        /// <summary>
        /// The lists are created here because their setters are private, so the importer can only
        /// add to them.
        /// </summary>
        public EcologyKnowledgeModelData()
        {
            KnowledgeRules = new List<KnowledgeRule>();
            EndNodeRules = new List<EndNodeRule>();
            WaterTypes = new List<IWaterType>();
            Metrics = new List<IEcologicalVariable>();
            ControlVariables = new List<IEcologicalVariable>();
            ControlVariablesPerCluster = new List<ControlVariableClusterCombination>();
        }

        public IList<KnowledgeRule> KnowledgeRules { get; private set; }
        public IList<EndNodeRule> EndNodeRules { get; private set; }
        public IList<IWaterType> WaterTypes { get; private set; }
        public IList<IEcologicalVariable> Metrics { get; private set; }
        public IList<IEcologicalVariable> ControlVariables { get; private set; }
        public IList<ControlVariableClusterCombination> ControlVariablesPerCluster { get; private set; }
        public ISubstance WaterSubstance { get; set; }

        /// <summary>
        /// Null when no metric is named ECOLT. CalculateMetrics does not score this metric from a
        /// tree; it gives it the lowest of the other metrics' scores.
        /// </summary>
        public IEcologicalVariable TotalMetric
        {
            get { return Metrics.FirstOrDefault(m => m.Name == "ECOLT"); }
        }
    }
}
