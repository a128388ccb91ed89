/*
 * Computes ecological scores for a set of surface water units and writes them into output
 * coverages of an EcologyModel. For each unit, GetControlVariableValues builds a variable-to-value
 * dictionary in a fixed order: values from the unit's ecological function for the model year, then
 * measure rules that adjust those values, then water-quality input coverages. The dictionaries go
 * either to the project's knowledge base (decision trees) or to an external PUNN or neural network
 * runner, chosen by the model's method or the configured default. The bool result reports whether
 * scoring ran, and unsupported methods and runner timeouts return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using DalreNix.Plugins.WFDExplorer.Services.Configuration;
using ObraZo.Functions;
using ObraZo.Shell.Core.Workflow.DataItems;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public static class EcologyModelDecisionTreeExtentions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EcologyModelDecisionTreeExtentions));

        public static bool CalculateAndAddRegionalKnowledgeRulesScores(this EcologyModel ecologyModel,
            IEnumerable<SurfaceWaterUnit> regionalKnowledgeRulesSurfaceWaterUnits,
            IEnumerable<IWFDNetworkCoverage> ecoFeatureCoverages)
        {
            // The model's own method takes precedence, and the configuration value is used only
            // when the model's method is null.
            var ecologyMethodType = ecologyModel.EcologyMethodType ?? WFDExplorerConfigurationHelper.EcologyMethod;

            switch (ecologyMethodType)
            {
                case EcologyMethodType.DecisionTrees:
                    // Decision trees score each unit in-process. For every output coverage, the
                    // metric for that coverage's variable is looked up and stored as a double at
                    // this unit.
                    foreach (var surfaceWaterUnit in regionalKnowledgeRulesSurfaceWaterUnits)
                    {
                        var controlVariableValues = GetControlVariableValues(surfaceWaterUnit, ecologyModel);
                        var metrics = ecologyModel.WFDProject.KnowledgeBaseModel.CalculateMetrics(surfaceWaterUnit.WFDType, controlVariableValues);
                        foreach (var ecoFeatureCoverage in ecoFeatureCoverages)
                        {
                            ((IFunction)ecoFeatureCoverage)[surfaceWaterUnit] = System.Convert.ToDouble(metrics[(IEcologicalVariable)ecoFeatureCoverage.WFDVariable].Score);
                        }
                    }
                    return true;
                case EcologyMethodType.PUNN1:
                case EcologyMethodType.PUNN3:
                    // External runners take all units at once, so every unit's inputs are gathered
                    // into one dictionary keyed by unit before the runner is created.
                    var surfaceWaterUnitVariables = new Dictionary<SurfaceWaterUnit, Dictionary<IEcologicalVariable, float>>();
                    foreach (var surfaceWaterUnit in regionalKnowledgeRulesSurfaceWaterUnits)
                    {
                        surfaceWaterUnitVariables[surfaceWaterUnit] = GetControlVariableValues(surfaceWaterUnit, ecologyModel);
                    }
                    // PUNN1 maps to version 1 and PUNN3 to version 3. The version also names the
                    // working subfolder, so PUNN1 runs in WorkingDirectory/PUNN1.
                    var version = ecologyMethodType == EcologyMethodType.PUNN1 ? 1 : 3;
                    var punEcologyRunner = new PunEcologyRunner
                    {
                        TimeOut = ecologyModel.EcologyTimeOut,
                        Version = version,
                        WorkDirectory = Path.Combine(EcologyModel.WorkingDirectory, "PUNN" + version)
                    };
                    // Only a timeout is caught and turned into a false result. Any other exception
                    // from the runner propagates to the caller.
                    try
                    {
                        punEcologyRunner.CalculateAndAddEcologyScores(ecologyModel, surfaceWaterUnitVariables);
                    }
                    catch (TimeoutException ex)
                    {
                        Log.Error(ex.Message);
                        return false;
                    }
                    return true;
                case EcologyMethodType.NeuralNetwork3:
                case EcologyMethodType.NeuralNetwork4:
                    surfaceWaterUnitVariables = new Dictionary<SurfaceWaterUnit, Dictionary<IEcologicalVariable, float>>();
                    foreach (var surfaceWaterUnit in regionalKnowledgeRulesSurfaceWaterUnits)
                    {
                        surfaceWaterUnitVariables[surfaceWaterUnit] = GetControlVariableValues(surfaceWaterUnit, ecologyModel);
                    }
                    // NeuralNetwork4 selects version 4 and NeuralNetwork3 selects version 3,
                    // giving the subfolders NN4 and NN3.
                    version = ecologyMethodType == EcologyMethodType.NeuralNetwork4 ? 4 : 3;
                    var neuralNetworkEcologyRunner = new NeuralNetworkEcologyRunner
                    {
                        TimeOut = ecologyModel.EcologyTimeOut,
                        Version = version,
                        WorkDirectory = Path.Combine(EcologyModel.WorkingDirectory, "NN" + version)
                    };
                    try
                    {
                        neuralNetworkEcologyRunner.CalculateAndAddEcologyScores(ecologyModel, surfaceWaterUnitVariables);
                    }
                    catch (TimeoutException ex)
                    {
                        Log.Error(ex.Message);
                        return false;
                    }
                    return true;
                // Any other method is logged and reported as not scored, and no coverage is
                // written.
                default:
                    Log.ErrorFormat(@"'{0}' is not supported for WFD scoring", ecologyMethodType);
                    return false;
            }
        }

        private static Dictionary<IEcologicalVariable, float> GetControlVariableValues(SurfaceWaterUnit surfaceWaterUnit, EcologyModel ecologyModel)
        {
            var controlVariableValues = new Dictionary<IEcologicalVariable, float>();

            // Only input data items whose value is an EcologicalNetworkFilter contribute. The role
            // test masks the Input flag, so items that also carry other roles still qualify.
            var networkFilters = ecologyModel.DataItems.Where(di => ((di.Role & DataItemRole.Input) == DataItemRole.Input) & (di.Value is EcologicalNetworkFilter)).Select(di => di.Value).OfType<EcologicalNetworkFilter>();
            AddValuesFromNetwork(controlVariableValues, surfaceWaterUnit, networkFilters, ecologyModel.Year);
            // Measures must run after the network values and before the coverages. A rule changes
            // only variables already in the dictionary, so water-quality values added afterwards
            // are never adjusted by measures.
            ApplyMeasures(controlVariableValues, surfaceWaterUnit, ecologyModel);
            // Cast<WFDNetworkCoverage> throws InvalidCastException when enumeration reaches an
            // input coverage of any other type.
            AddValuesFromWQCoverages(controlVariableValues, surfaceWaterUnit, ecologyModel.InputCoverages.Cast<WFDNetworkCoverage>());

            return controlVariableValues;
        }

        private static void ApplyMeasures(IDictionary<IEcologicalVariable, float> controlVariableValues, 
            SurfaceWaterUnit surfaceWaterUnit, EcologyModel ecologyModel)
        {
            // A null or empty measure list leaves the values untouched.
            if (ecologyModel.Measures == null || ecologyModel.Measures.Count == 0)
            {
                return;
            }

            // Only EcologicalMeasureDefinition measures that select this unit apply. Their rules
            // are flattened in measure order, so two rules on the same variable chain, with the
            // second applied to the first's result.
            var ecologyModelRules = ecologyModel.Measures.OfType<EcologicalMeasureDefinition>()
                                                .Where(em => em.SelectedObjects.Contains(surfaceWaterUnit)).SelectMany(em => em.Rules);

            foreach (var modelRule in ecologyModelRules)
            {
                var ecologicalVariable = modelRule.EcologicalVariable;
                // A rule whose variable name matches no key is skipped, so measures never
                // introduce new variables.
                if (!controlVariableValues.Keys.Any(k => k.Name == ecologicalVariable.Name))
                    continue;
                // Variables compare by name (WFDVariable.Equals), so indexing by the rule's own
                // variable updates the entry of the same name.
                controlVariableValues[ecologicalVariable] = modelRule.ApplyRule(controlVariableValues[ecologicalVariable]);
            }
        }

        private static void AddValuesFromNetwork(IDictionary<IEcologicalVariable, float> controlVariableValues, SurfaceWaterUnit surfaceWaterUnit, IEnumerable<EcologicalNetworkFilter> networkVariables, int year)
        {
            // The cast requires the unit's ecological data to be DecisionTreeData. Any other type
            // throws InvalidCastException.
            var ecologicalFunction = ((DecisionTreeData)surfaceWaterUnit.EcologicalData).EcologicalFunction;

            foreach (var networkVariable in networkVariables)
            {
                var variableName = networkVariable.EcologicalVariable.Name;
                // Matching is by variable name, and the first variable in the function with that
                // name is used.
                var ecologicalVariable = ecologicalFunction.EcologicalVariables.FirstOrDefault(ev => ev.Name == variableName);
                // A filter whose variable the function lacks still gets an entry with the no-data
                // value, so the dictionary holds one key per filter.
                var valueForEvent = ecologicalVariable != null ? (float)ecologicalFunction[year, ecologicalVariable] : -999.9F; // -999.9 means no data.
                // Dictionary Add throws if two filters carry equal variables, because the key
                // would already be present.
                controlVariableValues.Add(networkVariable.EcologicalVariable, valueForEvent);
            }
        }

        private static void AddValuesFromWQCoverages(IDictionary<IEcologicalVariable, float> controlVariableValues, SurfaceWaterUnit surfaceWaterUnit, IEnumerable<WFDNetworkCoverage> wqFeatureCoverages)
        {
            foreach (var coverage in wqFeatureCoverages)
            {
                // A missing value for this unit becomes the no-data marker rather than zero.
                var value = ((IFunction) coverage)[surfaceWaterUnit];
                var valueForEvent = value != null ? Convert.ToSingle(value) : -999.9F; // -999.9 means no data.
                var substanceVariable = coverage.WFDVariable as EcologicalSubstanceVariable;
                // Coverages that are not substance variables are skipped; later substance
                // coverages are still added.
                if (substanceVariable == null)
                {
                    continue;
                }
                // Add throws when an equal key is already present, for example a substance
                // variable that a network filter already supplied.
                controlVariableValues.Add(substanceVariable, valueForEvent);
            }
        }
    }
}
