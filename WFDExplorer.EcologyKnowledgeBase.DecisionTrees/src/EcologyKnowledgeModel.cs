/*
 * Scores ecological metrics for a water type by walking decision trees with the given control
 * variable values. All data comes from EcologyKnowledgeModelData, which is imported from embedded
 * CSV resources on first access and then kept; every other member reads through that property.
 * CalculateMetrics follows each metric's tree from node "T1" via FindEndNode, looks up the reached
 * leaf's score, and sets the ECOLT total to the minimum of those scores. The control variables per
 * water type are cached on first request, keyed by water type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Data;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.Importer;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees
{
    public class EcologyKnowledgeModel : Unique<long>, IKnowledgeBaseModel
    {
        /// <summary>
        /// Null until EcologyKnowledgeModelData is first read.
        /// </summary>
        private EcologyKnowledgeModelData ecologyKnowledgeModelData;

        public ISubstance WaterSubstance
        {
            get
            {
                return EcologyKnowledgeModelData.WaterSubstance;
            }
        }

        public IEnumerable<IEcologicalVariable> SupportedControlVariables
        {
            get
            {
                return EcologyKnowledgeModelData.ControlVariables;
            }
        }

        public IEnumerable<IEcologicalVariable> SupportedMetrics
        {
            get
            {
                return EcologyKnowledgeModelData.Metrics;
            }
        }

        public IEnumerable<IWaterType> SupportedWaterTypes
        {
            get
            {
                return EcologyKnowledgeModelData.WaterTypes;
            }
        }

        /// <summary>
        /// Built in one pass on the first GetControlVariablesForWaterType call and not rebuilt
        /// afterwards.
        /// </summary>
        private Dictionary<string, List<IEcologicalVariable>> supportedEcologicalVariables;

        public EcologyKnowledgeModelData EcologyKnowledgeModelData
        {
            get
            {
                // The first read triggers the import and stores its result, so the six resources
                // are parsed at most once per model instance.
                return ecologyKnowledgeModelData ??
                       (ecologyKnowledgeModelData = EcologyModelImporter.Import(
                           "WaterTypes.csv",
                           "EcoRules.csv",
                           "EKR.csv",
                           "ControlVariables.csv",
                           "Metrics.csv",
                           "VariablesCluster.csv"));
            }
        }

        public IEcologicalVariable TotalMetric
        {
            get
            {
                return EcologyKnowledgeModelData.TotalMetric;
            }
        }

        /// <summary>
        /// Returns one entry per supported metric. Metrics without a tree for the cluster get
        /// Score, Dev = -999.9 and Number = 0. waterType must be a WaterType, and controlVariables
        /// must contain every control variable that the walked trees test.
        /// </summary>
        public IDictionary<IEcologicalVariable, IEcoResult> CalculateMetrics(IWaterType waterType, IDictionary<IEcologicalVariable, float> controlVariables)
        {
            var results = new Dictionary<IEcologicalVariable, IEcoResult>();
            // The cluster, not the water type itself, selects which trees and leaves apply.
            var clusterName = ((WaterType)waterType).Cluster;

            IEcologicalVariable totalMetrics = null;
            // -999.9 is the "no score" marker, both in results and as the start value of the
            // running minimum.
            float totalEkr = -999.9f;

            foreach (var metric in SupportedMetrics)
            {
                // ECOLT is set aside here and filled after the loop from the other scores.
                if (metric.Name == "ECOLT")
                {
                    totalMetrics = metric;
                    continue;
                }
                var decision = FindEndNode(clusterName, metric.Name, "T1", controlVariables);
                // An empty string means no rule was found for some node on the path. This metric
                // then does not affect the total.
                if (decision == "")
                {
                    IEcoResult result = new EcoResult
                    {
                        Score = -999.9f,
                        Number = 0,
                        Dev = -999.9f
                    };
                    results.Add(metric, result);
                    continue;
                }
                // For example, cluster "R1", metric "M" and leaf "E2" give "R1_M_E2". Every
                // reachable leaf needs a row with that id in the end-node data.
                var endNodeRuleId = clusterName + "_" + metric.Name + "_" + decision;
                var endNodeRule = EcologyKnowledgeModelData.EndNodeRules.FirstOrDefault(kr => kr.NodeId == endNodeRuleId);
                IEcoResult singleResult = new EcoResult
                {
                    Score = endNodeRule.Ekr,
                    Number = endNodeRule.N,
                    Dev = endNodeRule.Dev
                };
                results.Add(metric, singleResult);
                // Running minimum: the first real score replaces the marker, and later ones
                // replace it only if smaller. Scores 0.6, 0.4 and 0.8 leave 0.4.
                totalEkr = (float.Equals(-999.9f, totalEkr) || totalEkr > singleResult.Score) ? singleResult.Score : totalEkr;
            }

            IEcoResult totalResult = new EcoResult
            {
                Score = (totalEkr > 0 && totalEkr <= 1) ? totalEkr : -999.9f
            };
            // A total entry is added only if the imported metrics include ECOLT.
            if (totalMetrics != null)
            {
                results.Add(totalMetrics, totalResult);
            }
            return results;
        }

        /// <summary>
        /// Finds the rule for this node and compares the control value with the threshold, then
        /// either returns the next node or recurses into it. Names starting with "E" are leaves.
        /// For example, at T1 with ControlValue 5 and a value of 3, LowerNode "T2" is followed, and
        /// if T2 leads to "E1", "E1" is returned. An empty string from any depth is passed back up
        /// unchanged.
        /// </summary>
        private string FindEndNode(string clusterName, string metricName, string decision, IDictionary<IEcologicalVariable, float> controlVariables)
        {
            var importedKnowledgeRule = EcologyKnowledgeModelData.KnowledgeRules.FirstOrDefault(dt => dt.ClusterName == clusterName && dt.MetricName == metricName && dt.DecisionNode == decision);
            if (importedKnowledgeRule == null)
            {
                return "";
            }
            // The rule's variable name must match an imported control variable, and the caller's
            // dictionary must use that same variable as its key.
            var controlVariable = EcologyKnowledgeModelData.ControlVariables.FirstOrDefault(cv => cv.Name == importedKnowledgeRule.ControlVariable);

            var next = controlVariables[controlVariable] < importedKnowledgeRule.ControlValue ? importedKnowledgeRule.LowerNode : importedKnowledgeRule.HigherNode;
            if (!next.StartsWith("E"))
            {
                return FindEndNode(clusterName, metricName, next, controlVariables);
            }
            return next;
        }

        /// <summary>
        /// For example, "en", a water type in cluster "R1" and metric "M" give "en_R1_M.png". If
        /// either argument is null, the result is an empty string.
        /// </summary>
        public string PictureFileName(string languageCode, IWaterType waterType, IEcologicalVariable metric)
        {
            if ((waterType != null) && (metric != null))
            {
                return languageCode + "_" + ((WaterType)waterType).Cluster + "_" + metric.Name + ".png";
            }
            return "";
        }

        /// <summary>
        /// Callers get the same cached list on every call. A water type whose Name was not imported
        /// makes the dictionary lookup throw.
        /// </summary>
        public IEnumerable<IEcologicalVariable> GetControlVariablesForWaterType(IWaterType waterType)
        {
            if (waterType == null)
            {
                throw new ArgumentNullException("waterType");
            }

            if (supportedEcologicalVariables == null)
            {
                supportedEcologicalVariables = new Dictionary<string, List<IEcologicalVariable>>();
                foreach (var wt in EcologyKnowledgeModelData.WaterTypes)
                {
                    // Two imported water types with the same Name would make Add throw here.
                    supportedEcologicalVariables.Add(wt.Name, GetSupportedEcologicalVariables(wt).ToList());
                }
            }

            return supportedEcologicalVariables[waterType.Name];
        }

        /// <summary>
        /// The query is deferred until ToList runs in the caller. The result keeps the order of the
        /// imported control variables and includes only those named in this cluster's rows.
        /// </summary>
        private IEnumerable<IEcologicalVariable> GetSupportedEcologicalVariables(IWaterType waterType)
        {
            var supportedControlVariables = EcologyKnowledgeModelData.ControlVariablesPerCluster
                    .Where(dt => dt.ClusterName == ((WaterType)waterType).Cluster)
                    .Select(dt => dt.ControlVariableName).Distinct();
            return EcologyKnowledgeModelData.ControlVariables.Where(v => supportedControlVariables.Contains(v.Name));
        }

        /// <summary>
        /// Unknown names give false. Otherwise the variable's own IsValid decides.
        /// </summary>
        public bool IsControlVariableValid(string controlVariableName, float value)
        {
            var controlVariable = SupportedControlVariables.ToList().FirstOrDefault(cv => cv.Name == controlVariableName);
            return controlVariable != null ? controlVariable.IsValid(value) : false;
        }
    }
}
