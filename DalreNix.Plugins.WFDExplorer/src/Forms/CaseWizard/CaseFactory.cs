/*
 * Builds workflow cases from wizard options. Each requested year gets its own case, filled with
 * models chosen by the case type: water flow, water quality and substance mean models for
 * substances, and an ecology model for ecology. Metric models are added last. Data items are
 * linked so that one model's outputs feed the next model's inputs. Order matters: the ecology and
 * metric steps look up the mean model and ecology model that are already in the case, so substance
 * models must be added first. CreateCases is a lazy iterator. CreateCase takes only its first
 * result, and the two virtual creators let subclasses supply the flow and quality models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Collections.Extensions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    /// <summary>
    /// Factory class to build cases.
    /// </summary>
    public class CaseFactory
    {
        /// <summary>
        /// Creates a <see cref="WFDCase"/> based on the given <paramref name="options"/>. When multiple years
        /// are given for the graph generator, this method just returns the first of them. In that case, use
        /// <see cref="M:CreateCases"/>.
        /// </summary>
        /// <param name="options">The options to build the graph from.</param>
        /// <param name="wfdProject">The WFD project.</param>
        /// <returns>A new <see cref="WFDCase"/> built with the <paramref name="options"/>.</returns>
        public WFDCase CreateCase(CaseBuildOptions options, IWFDProject wfdProject)
        {
            // Because CreateCases is an iterator, FirstOrDefault builds only the first year's
            // case; later years are never built.
            var wfdCase = CreateCases(options, wfdProject).FirstOrDefault();
            // The result is null when options or project are null or Years is empty, and an empty
            // placeholder case with a fresh project is returned instead of null.
            return wfdCase ?? new WFDCase(new WFDProject(), "Empty WFD case");
        }

        /// <summary>
        /// Creates a <see cref="WFDCase"/> for each year given in <paramref name="options"/> using the
        /// given <paramref name="options"/>.
        /// </summary>
        /// <param name="options">The options to build the graph from.</param>
        /// <param name="wfdProject">The WFD project.</param>
        /// <returns>A collection of new <see cref="WFDCase"/> built with the <paramref name="options"/>.</returns>
        public IEnumerable<WFDCase> CreateCases(CaseBuildOptions options, IWFDProject wfdProject)
        {
            // Since this is an iterator, this check runs when enumeration starts, not at call
            // time, and null input yields an empty sequence rather than an exception.
            if (options == null || wfdProject == null)
            {
                yield break;
            }
       
            // One case per year. For example, Years {2010, 2015} gives two cases, each with its
            // own models whose calculation periods are set to that year.
            foreach (var year in options.Years)

            {
                var wfdCase = new WFDCase(wfdProject, options.Name);

                AddModels(options, year, wfdCase, wfdProject);

                // The same measure collection objects from options are passed to every year's
                // case.
                foreach (var mc in options.MeasureCollections)
                {
                    wfdCase.AddMeasureCollection(mc);
                }

                yield return wfdCase;
            }
        }

        /// <summary>
        /// Hook used by AddNewWaterFlowModel; overriding it changes the flow model in every
        /// substance case.
        /// </summary>
        protected virtual WaterFlowModel CreateWaterFlowModel(IWFDProject wfdProject)
        {
            return new WaterFlowModel(wfdProject);
        }

        /// <summary>
        /// Hook used by AddNewWaterQualityModel, in the same way as CreateWaterFlowModel.
        /// </summary>
        protected virtual WaterQualityModel CreateWaterQualityModel(IWFDProject wfdProject)
        {
            return new WaterQualityModel(wfdProject);
        }
        private void AddModels(CaseBuildOptions options, int year, WFDCase wfdCase, IWFDProject wfdProject)
        {
            // For the combined type, substances run before ecology so AddEcologyModel can find the
            // mean model to link to. An unknown enum value throws.
            switch (options.CaseType)
            {
                case CaseType.Substances:
                    AddSubstanceModels(wfdCase, options, year, wfdProject);
                    break;
                case CaseType.SubstancesAndEcology:
                    AddSubstanceModels(wfdCase, options, year, wfdProject);
                    AddEcologyModel(wfdCase, options, year, wfdProject);
                    break;
                case CaseType.Ecology:
                    AddEcologyModel(wfdCase, options, year, wfdProject);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // This runs after the other models because metric linking looks up the mean and
            // ecology models already added to the case.
            AddMetricModels(wfdCase, options, year, wfdProject);
        }

        private void AddSubstanceModels(WFDCase wfdCase, CaseBuildOptions options, int year, IWFDProject wfdProject)
        {
            // ToList materialises the lazy copies once, so the flow and quality models share the
            // same Period objects rather than each enumeration creating fresh copies.
            var periodsToAdd = GetCalculationPeriods(options, year).ToList();

            var waterFlowModel = AddNewWaterFlowModel(periodsToAdd, wfdCase, wfdProject);

            var waterQualityModel = AddNewWaterQualityModel(periodsToAdd, options, wfdCase, wfdProject);

            // This connects the quality model's first input coverage to the flow model's first
            // output coverage.
            Link(waterFlowModel, waterQualityModel); //link waterflow and waterquality

            // With exactly one case period, no mean model is made. The ecology model then stays
            // unlinked, and AddMetricModels skips metrics by the same rule.
            if (options.CasePeriods != null && options.CasePeriods.Count() == 1)
            {
                return;
            }

            // The mean model is reached with null periods or with two or more periods.
            var meanModel = AddNewMeanModel(options, wfdCase, wfdProject);

            Link(waterQualityModel, meanModel); //link waterquality and mean
        }

        private static void AddEcologyModel(WFDCase wfdCase, CaseBuildOptions options, int year, IWFDProject wfdProject)
        {
            // A mean model is present only if AddSubstanceModels ran and did not stop early at a
            // single period.
            var meanModel = wfdCase.Models.OfType<SubstanceMeanModel>().FirstOrDefault();
            var substanceMeanModelExists = meanModel != null;

            var ecologyModel = new EcologyModel(wfdProject, year)
            {
                EcologyMethodType = options.EcologyMethodType,
                EcotopesMethodType = options.EcotopesMethodType,
            };

            // Only substances that are EcologicalSubstanceVariable become control variables; the
            // rest are ignored here.
            ecologyModel.SetControlVariables(options.Substances.OfType<EcologicalSubstanceVariable>());
            wfdCase.Activities.Add(ecologyModel);

            if (!substanceMeanModelExists)
            {
                return;
            }

            //link mean model outputs to ecology model inputs
            var ecologyModelInput = ecologyModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Input);
            // Each coverage input is matched by variable name, not by reference, to the mean
            // model's summer folder output. First throws if no output carries that name.
            foreach (var input in ecologyModelInput)
            {
                var substanceName = ((WFDNetworkCoverage)input.Value).WFDVariable.Name;
                var output = meanModel.OutputFolderSummer.DataItems.First(di => (di.Value is WFDNetworkCoverage) && ((WFDNetworkCoverage)di.Value).WFDVariable.Name == substanceName);
                input.LinkTo(output);
            }
        }

        private static void AddMetricModels(WFDCase wfdCase, CaseBuildOptions options, int year, IWFDProject wfdProject)
        {
            // The single-period rule mirrors AddSubstanceModels, so metrics are never added when
            // the mean model was skipped.
            if (options.MetricCollectionList == null || (options.CasePeriods != null && options.CasePeriods.Count() == 1))
            {
                return;
            }

            //add metric models
            foreach (var metricCollection in options.MetricCollectionList)
            {
                // Each metric collection gets its own model, linked right after it is added.
                var metricModel = new MetricModel(metricCollection, wfdProject);
                wfdCase.Activities.Add(metricModel);

                //link metrics with specific activity output
                LinkMetricModel(metricModel, options, year, wfdCase, wfdProject.KnowledgeBaseModel);
            }
        }

        private WaterFlowModel AddNewWaterFlowModel(IEnumerable<Period> periodsToAdd, WFDCase wfdCase, IWFDProject wfdProject)
        {
            var waterFlowModel = CreateWaterFlowModel(wfdProject);
            // The flow and quality models receive the same period list built in
            // AddSubstanceModels.
            waterFlowModel.CalculationPeriods.AddRange(periodsToAdd);
            wfdCase.Activities.Add(waterFlowModel);
            return waterFlowModel;
        }

        private WaterQualityModel AddNewWaterQualityModel(IEnumerable<Period> periodsToAdd, CaseBuildOptions options, WFDCase wfdCase, IWFDProject wfdProject)
        {
            var waterQualityModel = CreateWaterQualityModel(wfdProject);
            waterQualityModel.CalculationPeriods.AddRange(periodsToAdd);
            // All substances from options are added, ecological ones included, unlike the filter
            // in AddEcologyModel.
            foreach (var substance in options.Substances)
            {
                waterQualityModel.AddSubstance(substance);
            }
            wfdCase.Activities.Add(waterQualityModel);
            return waterQualityModel;
        }

        private static SubstanceMeanModel AddNewMeanModel(CaseBuildOptions options, WFDCase wfdCase, IWFDProject wfdProject)
        {
            // Two case periods give Summer output; null periods or three or more give Year.
            var outputOption = options.CasePeriods != null && options.CasePeriods.Count() == 2 ?
                                           OutputOptions.Summer :
                                           OutputOptions.Year;

            // A project without a period definition set falls back to the definitions of a newly
            // constructed default set.
            var periodDefintions = wfdProject.PeriodDefinitionSet != null
                                       ? wfdProject.PeriodDefinitionSet.PeriodDefinitions
                                       : new PeriodDefinitionSet().PeriodDefinitions;

            // Summer periods are derived from those definitions by PeriodFactory.SummerPeriodList.
            var meanModel = new SubstanceMeanModel(wfdProject, outputOption)
                                {
                                    SummerPeriods = PeriodFactory.SummerPeriodList(periodDefintions)
                                };

            wfdCase.Activities.Add(meanModel);
            return meanModel;
        }

        /// <summary>
        /// Return a <see cref="IEnumerable{Period}"/> to use as <see cref="Period"/> collection for a case.
        /// This method copies the <see cref="Period"/> to avoid reference problems.
        /// </summary>
        /// <param name="options">The <see cref="CaseBuildOptions"/> containing the original period set.</param>
        /// <param name="year">the year of the period set.</param>
        /// <returns>The <see cref="IEnumerable{Period}"/> made from the original period set.</returns>
        private static IEnumerable<Period> GetCalculationPeriods(CaseBuildOptions options, int year)
        {
            // Null case periods yield nothing, leaving both models with no added calculation
            // periods.
            if (options.CasePeriods == null)
            {
                yield break;
            }

            // SetPeriodYear is applied to the Period built from each option period, not to the
            // instance held in options. Each enumeration builds new objects, which is why the
            // caller lists them once.
            foreach (var period in options.CasePeriods.Select(period => new Period(period)))
            {
                // set year
                period.SetPeriodYear(year);
                yield return period;
            }
        }

        private static void Link(WaterFlowModel waterFlowModel, WaterQualityModel waterQualityModel)
        {
            // Only the first output coverage of the flow model and the first input coverage of the
            // quality model take part. The item on which LinkTo is called is the quality model's
            // input.
            var input = waterFlowModel.GetDataItemByValue(waterFlowModel.OutputCoverages.First());
            var output = waterQualityModel.GetDataItemByValue(waterQualityModel.InputCoverages.First());
            output.LinkTo(input);
        }

        private static void Link(WaterQualityModel waterQualityModel, SubstanceMeanModel meanModel)
        {
            // the dataitems for each substance in the water quality model OutputCoverages are linked
            // With the dataitems for each substance in the mean model InputCoverages

            // Add the substances the the WQ model to the mean model
            foreach (var substance in waterQualityModel.Substances.OfType<ISubstance>())
            {
                // Substances are added before the search below, so the mean model has an input
                // coverage for each water quality output variable.
                meanModel.AddSubstance(substance);
            }

            // find the coverage in the InputCoverages that contains the same IWFDVariable as the coverage in the OutputCoverages
            var waterQualityModelCoverages = waterQualityModel.OutputCoverages.OfType<WFDNetworkCoverage>();
            var meanModelCoverages = meanModel.InputCoverages.OfType<WFDNetworkCoverage>().ToList();
            foreach (var waterQualityModelCoverage in waterQualityModelCoverages)
            {
                // Coverages are matched by WFDVariable with ==, and First throws if the mean model
                // lacks that variable.
                var input  = meanModelCoverages.First(c => c.WFDVariable == waterQualityModelCoverage.WFDVariable);
                var meanModelDataItem = meanModel.GetDataItemByValue(input);
                meanModelDataItem.LinkTo(waterQualityModel.GetDataItemByValue(waterQualityModelCoverage));
            }
        }

        /// <summary>
        /// For each source item whose coverage variable is in variables, the target item with an
        /// equal variable is linked to it. Sources that are not coverages, or whose variable is not
        /// listed, are skipped. The cast in the lambda assumes every target holds a coverage.
        /// </summary>
        private static void LinkNetworkCoverageDataItems(IList<IWFDVariable> variables, IEnumerable<IDataItem> dataItemsToLinkFrom, IList<IDataItem> dataItemsToLinkTo)
        {
            foreach (var inputDataItem in dataItemsToLinkFrom)
            {
                var variable = (inputDataItem.Value as WFDNetworkCoverage)?.WFDVariable;
                if (variable == null || !variables.Contains(variable))
                {
                    continue;
                }

                var dataItem = dataItemsToLinkTo.First(di => ((WFDNetworkCoverage) di.Value).WFDVariable.Equals(variable));
                dataItem.LinkTo(inputDataItem);
            }
        }

        /// <summary>
        /// This follows the same pattern as LinkNetworkCoverageDataItems, but matches
        /// EcologicalNetworkFilter items by their ecological variable.
        /// </summary>
        private static void LinkEcologicalNetworkFilterDataItems(IList<IWFDVariable> variables, IEnumerable<IDataItem> dataItemsToLinkFrom, IList<IDataItem> dataItemsToLinkTo)
        {
            foreach (var inputDataItem in dataItemsToLinkFrom)
            {
                var variable = (inputDataItem.Value is EcologicalNetworkFilter) ? ((EcologicalNetworkFilter)inputDataItem.Value).EcologicalVariable : null;
                if (variable == null || !variables.Contains(variable))
                {
                    continue;
                }

                var dataItem = dataItemsToLinkTo.First(di => ((EcologicalNetworkFilter)di.Value).EcologicalVariable.Equals(variable));
                dataItem.LinkTo(inputDataItem);
            }
        }

        private static void LinkMetricModel(MetricModel metricModel, CaseBuildOptions options, int year, WFDCase wfdCase, IKnowledgeBaseModel knowledgeBaseModel)
        {
            // determine the variables which are needed as input for the metric model
            var metricInputVariables = metricModel.GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Input)
                                                  .Select(nc => nc.WFDVariable)
                                                  .ToList();

            // Either model may be absent. For example, an Ecology case has no mean model, but that
            // branch never uses it.
            var meanModel = wfdCase.Models.OfType<SubstanceMeanModel>().FirstOrDefault();
            var ecologyModel = wfdCase.Models.OfType<EcologyModel>().FirstOrDefault();

            switch (options.CaseType)
            {
                case CaseType.Substances:
                    //link old substances to the right inputs
                    LinkMetricModelWithMeanModel(meanModel, metricModel, metricInputVariables);
                    break;
                // The mean model is linked first, so the ecology step below sees which metric
                // inputs are still unlinked through LinkedTo.
                case CaseType.SubstancesAndEcology:
                    //link old substances to the right inputs
                    LinkMetricModelWithMeanModel(meanModel, metricModel, metricInputVariables);
                    //link undetermined variables to the metric model
                    LinkMetricModelWithEcologyModel(ecologyModel, metricModel, metricInputVariables, year, knowledgeBaseModel);
                    break;
                case CaseType.Ecology:
                    LinkMetricModelWithEcologyModel(ecologyModel, metricModel, metricInputVariables, year, knowledgeBaseModel);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void LinkMetricModelWithMeanModel(SubstanceMeanModel meanModel, MetricModel metricModel, IList<IWFDVariable> metricInputVariables)
        {
            LinkNetworkCoverageDataItems(metricInputVariables, meanModel.OutputFolderSummer.DataItems, metricModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Input).ToList());
        }

        private static void LinkMetricModelWithEcologyModel(EcologyModel ecologyModel, MetricModel metricModel, IList<IWFDVariable> metricInputVariables, int year, IKnowledgeBaseModel knowledgeBaseModel)
        {
            // get all metricVariables
            var metricVariables = knowledgeBaseModel.SupportedMetrics;

            //determine the variables which are supported to generate as output from the ecologymodel
            var inputVariables = metricModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Input)
                                            .Where(di => di.LinkedTo == null)
                                            .Select(di => (WFDNetworkCoverage)di.Value)
                                            .Select(c => c.WFDVariable)
                                            .Where(v => !metricVariables.Contains(v))
                                            .ToList();

            // This is called before the filter linking below, which matches the metric model's
            // filter inputs against these same variables.
            metricModel.SetEcologicalVariables(inputVariables, year);

            //link ecologicalnetworkfilterdataitems
            LinkEcologicalNetworkFilterDataItems(inputVariables, ecologyModel.GetDataItems<EcologicalNetworkFilter>(DataItemRole.Input).ToList(), metricModel.GetDataItems<EcologicalNetworkFilter>(DataItemRole.Input).ToList());

            //link networkcoveragedataitems
            LinkNetworkCoverageDataItems(metricInputVariables, ecologyModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Output).ToList(), metricModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Input).ToList());
        }
    }
}
