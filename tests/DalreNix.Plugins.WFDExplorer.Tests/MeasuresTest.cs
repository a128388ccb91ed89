/*
 * Tests measures, their costs, and how the project keeps its items consistent. Annual costs are
 * first checked alone at a zero rate. A point source measure is then costed through the project's
 * report and applied to a substance case, where phosphorus must fall in proportion to the load
 * removed. The last test renames a substance, retags a node and then removes that node, checking
 * that emissions, the tag filter, measures, metrics and links all follow.
 */
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class MeasuresTest
    {
        [Fact]
        public void AnnualCostsAtZeroRateAreCostsOverPeriod()
        {
            var cost = new MeasureCostDefinition<object> { InvestmentCosts = 1000, InvestmentCostsDepreciationPeriod = 10, MaintenanceCosts = 5 };
            // At a zero rate the investment spreads evenly: 1000 / 10 years + 5 maintenance = 105
            // per year.
            Assert.Equal(105f, cost.Calculate(0).AnnualCosts, 3);
        }

        [Fact]
        public void MeasureOnAPointSourceLowersItsLoadInACaseAndIsCostedInTheReport()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject { WorkingDirectory = files.Directory };
                files.ImportInto(project);
                // This is the first unit's only point source, and its P emission is the plant load
                // used in the case below.
                var plant = project.WFDNetwork.SurfaceWaterUnits.First().PointSources.Single();
                var phosphorus = project.KnowledgeBaseModel.SupportedControlVariables.OfType<ISubstance>().Single(s => s.Name == "P");
                var measure = new PointSourceMeasureDefinition { Name = "Dephosphatation", SourceEmissionType = plant.SourceEmissionType };
                measure.SelectedObjects.Add(plant);
                // The rule gives P the value 80, which the case below applies as 80 % removal at
                // the plant.
                measure.Rules.Add(new SourceMeasureRule { Substance = phosphorus, Value = 80 });
                var plan = new MeasureCollection(new IMeasureDefinition[] { measure }) { Name = "Plan" };
                project.MeasureDefinitions.Add(measure);
                project.MeasureDefinitions.Add(plan);

                // the cost report follows the measures of the project
                var report = project.MeasureCostReport;
                // Adding the measure and the collection to the project made the report create a
                // cost definition for each of them.
                var cost = report.MeasureDefinitionCostDefinitions.Single(c => c.CostObject == measure);
                cost.InvestmentCosts = 1000000;
                cost.InvestmentCostsDepreciationPeriod = 20;
                cost.MaintenanceCosts = 10000;
                // The report works by measures, so the annual costs are those of the single
                // measure.
                report.MeasureCostReportType = MeasureCostReportType.Measures;
                Assert.Equal(83581.75f, report.CalculateReport().AnnualCosts, 1);
                Assert.Equal(plan, report.MeasureCollectionCostDefinitions.Single().CostObject);

                // A null metric collection list keeps metric models out of the case, and only P is
                // calculated.
                var options = new CaseBuildOptions { CaseType = CaseType.Substances, Years = { [0] = 2015 }, MetricCollectionList = null,
                                                     CasePeriods = PeriodFactory.YearPeriodList(project.PeriodDefinitionSet.PeriodDefinitions) };
                options.Substances.Add(phosphorus);
                var wfdCase = new CaseFactory().CreateCase(options, project);
                // The coverage is fetched before the runs and read after both, so each run must
                // fill this same coverage.
                var quality = wfdCase.Models.OfType<WaterQualityModel>().Single().OutputCoverages.Cast<WFDNetworkCoverage>().Single();
                var upperLake = project.WFDNetwork.SurfaceWaterUnits.First();
                wfdCase.Initialize();
                wfdCase.Execute();
                var withoutMeasure = (double) quality[quality.Time.Values[0], upperLake];

                wfdCase.AddMeasureCollection(plan);
                // Adding measures marks the water quality output as out of sync until the case
                // runs again.
                Assert.True(wfdCase.Models.OfType<WaterQualityModel>().Single().OutputOutOfSync);
                wfdCase.Initialize();
                wfdCase.Execute();
                // 1000 kg/y from the polder and 500 kg/y from the plant, of which 80 % is removed
                Assert.Equal(withoutMeasure * 1100 / 1500, (double) quality[quality.Time.Values[0], upperLake], 5);
                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
            }
        }

        [Fact]
        public void ProjectFollowsRemovedNodesAndRenamedSubstances()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject();
                files.ImportInto(project);
                var network = project.WFDNetwork;
                // Cu is not known to the knowledge base, so it becomes a user defined substance.
                Importers.NetworkImporter.ImportEmissionsDiffuseSources(files.Write("copper.csv", "NodeId;EmissionTypeId;VariableId;Value;Percentage;Year;Period",
                    "B1;Industry;Cu;3;0;2015;0"), project, null);
                var copper = project.UserDefinedSubstances.Single();
                var upperLake = network.SurfaceWaterUnits.First();
                var plant = upperLake.PointSources.Single();
                var measure = new PointSourceMeasureDefinition { Name = "Dephosphatation", SourceEmissionType = plant.SourceEmissionType };
                measure.SelectedObjects.Add(plant);
                project.MeasureDefinitions.Add(measure);
                var metrics = new MetricCollection { Name = "Targets" };
                metrics.Metrics.Add(new Metric { Node = upperLake, Variable = project.KnowledgeBaseModel.SupportedMetrics.First() });
                project.MetricCollections.Add(metrics);

                copper.Name = "Copper";
                // The emission reports its substance by its current name, so a rename shows there
                // at once.
                Assert.Equal("Copper", network.DrainageBasins.Single().DiffuseSources.Single(s => s.SourceEmissionType.Name == "Industry").Emissions.Single().Substance);

                upperLake.Tag = "reservoir";
                // The tag filter picks up a new tag as soon as a node carries it.
                Assert.Contains("reservoir", network.WFDNodeTagFilter);

                // Removing the first unit takes its plant out of the measure, its metric out of
                // the collection and its tag out of the filter. The assertions also expect every
                // link in the network to go with it.
                network.Remove(upperLake);
                Assert.Empty(measure.SelectedObjects);
                Assert.Empty(metrics.Metrics);
                Assert.Empty(network.WFDLinks);
                Assert.DoesNotContain("reservoir", network.WFDNodeTagFilter);
            }
        }
    }
}
