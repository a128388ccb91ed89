/*
 * Turns ecological variable values on a water network into metric class numbers and a combined
 * total. The constructor registers data items in a fixed order: a network input, one input and one
 * output coverage per metric variable, a total output coverage and an assessment report. Execution
 * groups the metrics by variable, reads each node's value from that variable's input coverage or,
 * once SetEcologicalVariables has swapped the input for a filter, from the unit's decision-tree
 * function. It then converts values to class numbers and writes them, with water-body values, into
 * the output coverages. It then takes the per-unit maximum into the total coverage and copies the
 * output coverages into the report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    [Entity]
    public class MetricModel : WFDModel
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MetricModel));
        private const string NetworkTag = "MetricModelNetworkTag";
        private const string TotalTag = "MetricModelTotalTag";
        private const string ReportTag = "MetricModelReportTag";
        private string progressText;
        private MetricCollection metricCollection;

        [Obsolete("Only added for NHibernate")]
        public MetricModel() : this(null, null)
        {
        }

        public MetricModel(MetricCollection metricCollection, IWFDProject wfdProject) : base(Resources.Default_name_metric_model, wfdProject)
        {
            // With either argument null, as from the parameterless constructor, no data items are
            // created and the metric collection stays unset.
            if (metricCollection == null || wfdProject == null)
            {
                return;
            }
            // Assigned through the property so that the collection's PropertyChanged event is
            // subscribed. AddMetricDataItems below reads MetricCollection, so this must come
            // first.
            MetricCollection = metricCollection;
            AddDataItem(new WFDNetwork(), Resources.MetricModel_Network, DataItemRole.Input, NetworkTag);
            AddMetricDataItems();
            AddTotalDataItem();
            AddDataItem(new EcologyModelReport{ReportType = ReportType.Assessment}, Resources.EcologyModel_Report, DataItemRole.Output, ReportTag);
        }

        public MetricCollection MetricCollection
        {
            get
            {
                return metricCollection;
            }
            // The handler is detached from the previous collection before the new one is attached,
            // so only the current collection can mark output out of sync.
            private set
            {
                if (metricCollection != null)
                {
                    ((INotifyPropertyChanged)metricCollection).PropertyChanged -= MetricCollectionPropertyChanged;
                }
                metricCollection = value;
                if (metricCollection != null)
                {
                    ((INotifyPropertyChanged)metricCollection).PropertyChanged += MetricCollectionPropertyChanged;
                }
            }
        }

        /// <summary>
        /// The setter discards any assignment, so the name always follows the metric collection's
        /// name.
        /// </summary>
        public override string Name { get { return String.Format("{0} ({1})", Resources.Default_name_metric_model, MetricCollection.Name); } set {} }

        /// <summary>
        /// Each variable's input coverage data item is replaced by a network filter for the given
        /// year. Execution then takes those variables' values from the network instead of from a
        /// coverage.
        /// </summary>
        public void SetEcologicalVariables(IEnumerable<IWFDVariable> ecologicalVariables, int year)
        {
            foreach (IWFDVariable ecologicalVariable in ecologicalVariables)
            {
                ReplaceMetricInputDataItem(ecologicalVariable, year);
            }
        }

        public override string ProgressText
        {
            get
            {
                // The step text set by ShowProgressText is only reported while initializing; any
                // other status shows a fixed text.
                return Status == ActivityStatus.Initializing ? progressText : "Calculating metrics";
            }
        }

        protected override void OnClearOutput()
        {
            base.OnClearOutput();
            // The report's coverages are cleared here because OnExecute appends to them, and a
            // rerun would otherwise keep the previous results.
            GetReport().EcologyFeatureCoverages.Clear();
        }

        #region Execution

        protected override void OnInitialize()
        {
            ShowProgressText("Clearing output");
            ClearOutput();
            ShowProgressText("Checking input");
            if (!CheckInput())
            {
                // A failed check surfaces as an exception, so execution never starts with an
                // invalid project.
                throw new WFDValidationException("Initialization metric model failed");
            }
            ShowProgressText("Done initializing");
        }

        protected override void OnExecute()
        {
            IEnumerable<ICoverage> inputCoverages = InputCoverages;
            // Every component of every input coverage needs at least one value. Otherwise the
            // model fails without writing any output.
            if (!inputCoverages.All(ic => ic.Components.All(c => c.Values.Count > 0)))
            {
                Log.Error("Not all substance input spatial data are defined. Please run the ecology model first");
                Status = ActivityStatus.Failed;
                return;
            }
            // Selects every WFDNetworkCoverage output, including the total coverage. The query is
            // only enumerated when added to the report, after all outputs have been filled.
            IEnumerable<IWFDNetworkCoverage> naturalOutputCoverages = GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Output).Cast<IWFDNetworkCoverage>();
            Dictionary<IEcologicalVariable, List<Metric>> dictionary = CreateMetricDictionary();
            // Filters are keyed by their variable, so two filters for the same variable would make
            // ToDictionary throw.
            Dictionary<IEcologicalVariable, EcologicalNetworkFilter> ecologicalNetworkFilters = GetDataItemValues<EcologicalNetworkFilter>(DataItemRole.Input).ToDictionary(f => f.EcologicalVariable);
            foreach (var ecologicalVariable in dictionary.Keys)
            {
                bool forceCalculateByNetwork = false;
                List<Metric> metrics = dictionary[ecologicalVariable];
                // The input is matched by variable reference. The output is matched by name,
                // because substance outputs carry a copied variable with the same name (see
                // AddMetricDataItems).
                IWFDNetworkCoverage inputCoverage = GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Input).FirstOrDefault(fc => fc.WFDVariable == ecologicalVariable);
                IWFDNetworkCoverage outputCoverage = GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Output).FirstOrDefault(fc => fc.WFDVariable.Name == ecologicalVariable.Name);
                if (inputCoverage == null)
                {
                    // Without an input coverage the network is only used when both an output
                    // coverage and a filter exist for the variable. Otherwise the variable is
                    // logged and skipped.
                    if (outputCoverage != null && ecologicalNetworkFilters.Keys.Contains(ecologicalVariable))
                        forceCalculateByNetwork = true;
                    else
                    {
                        Log.ErrorFormat("Couldn't find spatial data for variable {0}",
                                        ecologicalVariable is EcologicalSubstanceVariable
                                            ? ecologicalVariable.Name
                                            : ecologicalVariable.DisplayName);
                        continue;
                    }
                }
                var outputValueDictionary = new Dictionary<ISourceNode, float>();

                //fill value dictionary for current outputCoverage (=single metric)
                foreach (Metric metric in metrics)
                {
                    // -999.9 marks a node with no value in the input coverage. Such nodes get no
                    // entry in the output.
                    float value = forceCalculateByNetwork
                                ? GetValueFromNetwork(ecologicalNetworkFilters[ecologicalVariable], metric)
                                : inputCoverage[metric.Node] != null
                                    ? Convert.ToSingle(inputCoverage[metric.Node])
                                    : -999.9f;
                    if (value != -999.9f)
                    {
                        // The dictionary is keyed by node, so if two metrics of one variable share
                        // a node, the later metric's class number overwrites the earlier one.
                        outputValueDictionary[(ISourceNode) metric.Node] = metric.EvaluateClassNumber(value);
                    }
                }
                //add dictionary data
                AddValuesToCoverage(outputCoverage, outputValueDictionary);
            }
            //copy natural outputCoverages to report
            FillTotalCoverage();
            GetReport().EcologyFeatureCoverages.AddRange(naturalOutputCoverages);
            Status = ActivityStatus.Done;
        }

        #endregion

        #region private functions

        private EcologyModelReport GetReport()
        {
            // Relies on the constructor having stored an EcologyModelReport under ReportTag.
            return (EcologyModelReport)GetDataItemByTag(ReportTag).Value;
        } 

        private bool CheckInput()
        {
            if (WFDProject == null)
            {
                // A missing project throws instead of returning false; in every other case the
                // check passes.
                throw new NullReferenceException("WFDProject");
            }
            return true;
        }

        /// <summary>
        /// Metrics are grouped by their variable, cast to IEcologicalVariable. The order of keys
        /// follows first appearance in the collection.
        /// </summary>
        private Dictionary<IEcologicalVariable, List<Metric>> CreateMetricDictionary()
        {
            var dictionary = new Dictionary<IEcologicalVariable, List<Metric>>();
            foreach (Metric metric in MetricCollection.Metrics)
            {
                var variable = (IEcologicalVariable)metric.Variable;
                if(dictionary.Keys.Contains(variable))
                {
                    dictionary[variable].Add(metric);
                } else
                {
                    dictionary[variable] = new List<Metric> {metric};
                }
                    
            }
            return dictionary;
        }

        private float GetValueFromNetwork(EcologicalNetworkFilter ecologicalNetworkFilter, Metric metric)
        {
            // Finds the project's surface water unit that equals the metric's node.
            SurfaceWaterUnit suw =
                WFDProject.WFDNetwork.SurfaceWaterUnits.FirstOrDefault(n => n == metric.Node);

            // Units that are missing or not calculated with regional knowledge rules yield NaN
            // instead of a value.
            if(suw == null || suw.EcologyCalculationMethod != EcologyCalculationMethod.RegionalKnowledgeRules)
                return float.NaN;

            // The unit's decision-tree function is indexed by the filter's year and variable.
            return (float)((DecisionTreeData)suw.EcologicalData)
                .EcologicalFunction[ecologicalNetworkFilter.Year,
                    ecologicalNetworkFilter.EcologicalVariable];
        }

        private static void AddValuesToCoverage(IWFDNetworkCoverage outputCoverage, Dictionary<ISourceNode, float> dictionary)
        {
            // Collects the distinct, non-null water bodies of the surface water units among the
            // keys.
            var waterBodies =
                    dictionary.Keys.OfType<SurfaceWaterUnit>().Select(swu => swu.WaterBody).Distinct().Where(
                        wb => wb != default(WaterBody));

            // Features are the nodes followed by the water bodies. The values on the last line are
            // concatenated in the same order, relying on a Dictionary enumerating Keys and Values
            // in matching order. For two units valued 2 and 4 in one water body, the features are
            // [u1, u2, wb] and the values are [2, 4, water-body value]. This only lines up if the
            // helper returns one value per water body in the order given.
            var featurelist = dictionary.Keys.Cast<IFeature>().Concat(waterBodies.Cast<IFeature>());

            var waterBodyValues = WFDCalculationHelper.GetWaterBodyMaxValues(dictionary, waterBodies);
            outputCoverage.Features = new EventedList<IFeature>(featurelist);
            outputCoverage.FeatureVariable.SetValues(featurelist);
            outputCoverage.SetValues(dictionary.Values.Concat(waterBodyValues).Select(Convert.ToDouble));
        }

        private void FillTotalCoverage()
        {
            var dictionary = new Dictionary<ISourceNode, float>();
            var totalCoverage = (WFDNetworkCoverage)GetDataItemByTag(TotalTag).Value;
            // Only outputs whose variable is flagged IsMetric count towards the total.
            IEnumerable<IWFDNetworkCoverage> coverages = GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Output).Where(c => ((IEcologicalVariable)c.WFDVariable).IsMetric);
                foreach (var unit in WFDProject.WFDNetwork.SurfaceWaterUnits)
                {
                    // Each unit's total is the largest metric value over the coverages, starting
                    // from -999.9 and skipping nulls. For values 2, null and 4 it is 4; a unit
                    // with no values at all keeps -999.9.
                    dictionary[unit] = coverages.Select(wfdNetworkCoverage => wfdNetworkCoverage[unit])
                                                .Aggregate(-999.9f, (current, metricValue) =>
                                                                    metricValue == null
                                                                    ? current
                                                                    : Math.Max(current, Convert.ToSingle(metricValue)));
                }
            AddValuesToCoverage(totalCoverage, dictionary);
        }

        private void AddMetricDataItems()
        {
            // One input/output pair is added per distinct variable. Their tags are the name plus
            // "Input" or "Output", and ReplaceMetricInputDataItem depends on the "Input" tag.
            foreach (IWFDVariable metricVariable in MetricCollection.Metrics.Select(m => m.Variable).Distinct())
            {
                string metricVariableName = metricVariable is EcologicalSubstanceVariable ? metricVariable.Name : metricVariable.DisplayName;
                var natureMetricCoverage = new WFDNetworkCoverage(metricVariableName)
                                               {
                                                   ThemeType = WFDNetworkCoverageThemeType.NaturalMetric,
                                                   WFDVariable = metricVariable,
                                                   IsEditable = false
                                               };
                IWFDVariable wfdVariable;
                if (metricVariable is EcologicalSubstanceVariable)
                {
                    // Substance outputs get a copy of the variable with unit "-" because they hold
                    // class numbers. The input keeps the original variable with its unit.
                    wfdVariable = new EcologicalSubstanceVariable { Name = metricVariable.Name, DisplayName = metricVariable.DisplayName, Unit = "-" };
                }
                else
                {
                    wfdVariable = metricVariable;
                }
                var classVariableCoverage = new WFDNetworkCoverage(metricVariableName)
                                                  {
                                                      ThemeType = WFDNetworkCoverageThemeType.NormalMetric,
                                                      WFDVariable = wfdVariable,
                                                      IsEditable = false
                                                  };
                
                AddDataItem(natureMetricCoverage, metricVariableName, DataItemRole.Input, metricVariableName + "Input");
                AddDataItem(classVariableCoverage, metricVariableName, DataItemRole.Output, metricVariableName + "Output");
            }
        }

        private void AddTotalDataItem()
        {
            var totalCoverage = new WFDNetworkCoverage
                                    {
                                        WFDVariable = WFDProject.KnowledgeBaseModel.TotalMetric,
                                        ThemeType = WFDNetworkCoverageThemeType.NormalMetric,
                                        IsEditable = false
                                    };
            AddDataItem(totalCoverage, WFDProject.KnowledgeBaseModel.TotalMetric.DisplayName, DataItemRole.Output, TotalTag);
        }

        private void ShowProgressText(string text)
        {
            progressText = text;
            // The text is stored before notifying, so listeners reading ProgressText during
            // initialization see the new step.
            OnProgressChanged();
        }

        private void ReplaceMetricInputDataItem(IWFDVariable ecologicalVariable, int year)
        {
            string metricVariableName = ecologicalVariable is EcologicalSubstanceVariable ? ecologicalVariable.Name : ecologicalVariable.DisplayName;
            string metricVariableInput = metricVariableName + "Input";
            // The tag must match the one built in AddMetricDataItems. Once the coverage is
            // removed, OnExecute finds no input coverage for the variable and takes the network
            // path.
            IDataItem dataItemToRemove = GetDataItemByTag(metricVariableInput);
            if (dataItemToRemove != null)
            {
                DataItems.Remove(dataItemToRemove);
            }
            var filter = new EcologicalNetworkFilter(year, WFDProject.WFDNetwork, ecologicalVariable as IEcologicalVariable, WFDProject.KnowledgeBaseModel, null);
            // The filter is created with the project's network and knowledge base for the
            // requested year. The variable is cast with "as", so a variable that is not an
            // IEcologicalVariable is passed as null.
            AddDataItem(filter, DataItemRole.Input, metricVariableInput);
        }

        private void MetricCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when IsEditing on the current collection changes to false, that is, when
            // an edit has just finished.
            if (e.PropertyName != "IsEditing" || !(ReferenceEquals(MetricCollection, sender)) || ((MetricCollection)sender).IsEditing)
            {
                return;
            }
            SetOutputOutOfSync();
        }

        #endregion
    }
}
