/*
 * Runs a full water framework case, covering water flow, substance means, ecology and metric
 * models, on a test network, then checks smaller pieces in isolation: water body averaging,
 * coverage themes, water flow failure handling and ecology output parsing. The case test shares
 * one TestNetwork, which supplies the working directory, writes input files and collects errors in
 * Errors. It builds the case through CaseFactory and calls Initialize before each Execute. It
 * reruns single models and the whole case on the same coverage objects to compare their values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Shell.Core.Workflow;
using WFDExplorer.EcologyKnowledgeBase;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class CaseRunTest
    {
        [Fact]
        public void CaseRunsWaterFlowWaterQualitySubstanceMeanEcologyAndMetricModels()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject { WorkingDirectory = files.Directory };
                files.ImportInto(project);
                var metrics = new MetricCollection { Name = "Targets" };
                project.MetricCollections.Add(metrics);
                // Each row is node, variable, class, lower and upper bound. P is class 1 from 0 to
                // 0.05 and class 2 from 0.05 up, where the upper bound is left empty. Control
                // variables and metrics are passed together so both P and FISH can be resolved.
                MetricImporter.ImportMetrics(files.Write("metrics.csv", "NodeId;Variable;Class;Lower;Upper",
                    "S1;P;1;0;0.05", "S1;P;2;0.05;", "S1;FISH;1;0;0.6", "S1;FISH;2;0.6;"),
                    project.WFDNetwork, project.KnowledgeBaseModel.SupportedControlVariables.Concat(project.KnowledgeBaseModel.SupportedMetrics), metrics);

                // Years = { [0] = 2015 } is an index initializer that sets the first element of
                // the existing Years collection rather than replacing it.
                var options = new CaseBuildOptions
                {
                    Name = "Reference",
                    CaseType = CaseType.SubstancesAndEcology,
                    Years = { [0] = 2015 },
                    CasePeriods = PeriodFactory.YearPeriodList(project.PeriodDefinitionSet.PeriodDefinitions),
                    EcologyMethodType = EcologyMethodType.PUNN3,
                    MetricCollectionList = { metrics }
                };
                // Only the control variables that are ISubstance are added to the existing
                // Substances list.
                options.Substances.AddRange(project.KnowledgeBaseModel.SupportedControlVariables.OfType<ISubstance>());
                // The case is added to the project's case folder before it is initialized.
                var wfdCase = new CaseFactory().CreateCase(options, project);
                project.CaseFolder.Add(wfdCase);

                wfdCase.Initialize();
                wfdCase.Execute();

                // Errors are asserted before the status so that a failing run reports the
                // collected messages.
                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
                Assert.Equal(ActivityStatus.Done, wfdCase.Status);
                var flows = wfdCase.Models.OfType<WaterFlowModel>().Single().OutputCoverages.Single();
                Assert.Equal(4, flows.Time.Values.Count);
                // Each output data item is cast to WFDNetworkCoverage and the single one for
                // variable P is taken.
                var phosphorus = wfdCase.Models.OfType<SubstanceMeanModel>().Single().OutputFolderSummer.DataItems
                    .Select(di => (WFDNetworkCoverage) di.Value).Single(c => c.WFDVariable.Name == "P");
                // The coverage indexer returns object, so the value is cast to double before
                // comparing.
                Assert.True((double) phosphorus[project.WFDNetwork.SurfaceWaterUnits.First()] > 0);
                var upperLake = project.WFDNetwork.SurfaceWaterUnits.First();
                var ecologyModel = wfdCase.Models.OfType<EcologyModel>().Single();
                var fish = ecologyModel.OutputCoverages.Cast<WFDNetworkCoverage>().Single(c => c.WFDVariable.Name == "FISH");
                // The PUNN value is copied now because the fish coverage object is reused and
                // overwritten by the later ecology runs.
                var fishByPunn = (double) fish[upperLake];
                Assert.InRange(fishByPunn, 0, 1);
                // the metric model classes the mean phosphorus (class 1 below 0.05 mg/l) and the fish score
                var metricModel = wfdCase.Models.OfType<MetricModel>().Single();
                var classes = metricModel.OutputCoverages.Cast<WFDNetworkCoverage>().ToList();
                Assert.Equal(1.0, classes.Single(c => c.WFDVariable.Name == "P")[upperLake]);
                // With the class 2 lower bound at 0.6, a fish value of 0.45 gives class 1, while
                // 0.6 or 0.7 gives class 2.
                Assert.Equal(fishByPunn < 0.6 ? 1.0 : 2.0, classes.Single(c => c.WFDVariable.Name == "FISH")[upperLake]);
                // P is class 1 here, so the total metric is expected to equal the fish class.
                Assert.Equal(fishByPunn < 0.6 ? 1.0 : 2.0, classes.Single(c => c.WFDVariable == project.KnowledgeBaseModel.TotalMetric)[upperLake]);

                // the ecology by the decision trees of the knowledge base
                ecologyModel.EcologyMethodType = EcologyMethodType.DecisionTrees;
                // After the method type changes, Initialize is called again before Execute.
                ecologyModel.Initialize();
                ecologyModel.Execute();
                Assert.Equal(ActivityStatus.Done, ecologyModel.Status);
                Assert.InRange((double) fish[upperLake], 0, 1);
                var fishByDecisionTrees = (double) fish[upperLake];
                // This is an exact double comparison: the decision trees must give a value
                // different from PUNN's.
                Assert.NotEqual(fishByPunn, fishByDecisionTrees);

                // and by the neural network program
                ecologyModel.EcologyMethodType = EcologyMethodType.NeuralNetwork3;
                ecologyModel.Initialize();
                ecologyModel.Execute();
                Assert.Equal(ActivityStatus.Done, ecologyModel.Status);
                Assert.InRange((double) fish[upperLake], 0, 1);
                Assert.NotEqual(fishByDecisionTrees, (double) fish[upperLake]);

                // a second run replaces the files of the first one
                var meanPhosphorus = (double) phosphorus[upperLake];
                wfdCase.Initialize();
                wfdCase.Execute();
                Assert.Equal(ActivityStatus.Done, wfdCase.Status);
                Assert.Equal(meanPhosphorus, (double) phosphorus[upperLake]);
                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
            }
        }

        [Fact]
        public void WaterBodyAverageIsMissingWhenAUnitHasTheFloatMissingMarker()
        {
            var unit1 = new SurfaceWaterUnit { Name = "U1" };
            var unit2 = new SurfaceWaterUnit { Name = "U2" };
            var waterBody = new WaterBody { Name = "W" };
            waterBody.SurfaceWaterUnits.Add(unit1);
            waterBody.SurfaceWaterUnits.Add(unit2);
            // U2 carries the -999.9f marker, so a plain mean of 2 and -999.9 would give -498.95
            // instead of the marker.
            var values = new Dictionary<ISourceNode, float> { { unit1, 2f }, { unit2, -999.9f } };

            // The result is expected to be the marker itself, not an average.
            Assert.Equal(-999.9f, WFDCalculationHelper.GetWaterBodyAverageValues(values, new[] { waterBody }).Single());
        }

        [Fact]
        public void SubstanceCoverageWithAReferenceConcentrationOfZeroGetsNoClasses()
        {
            // The coverage is themed by reference concentration, but the substance's reference
            // concentration is 0.
            var coverage = new WFDNetworkCoverage("P")
            {
                ThemeType = WFDNetworkCoverageThemeType.ReferenceConcentration,
                WFDVariable = new Substance { Name = "P", ReferenceConcentration = 0 }
            };
            coverage[new SurfaceWaterUnit { Name = "U1" }] = 0.1;

            // BuildTheme is expected to return null for this coverage; the second argument is
            // null.
            Assert.Null(CoverageThemeBuilder.BuildTheme(coverage, null));
        }

        private class FailingWaterFlowModel : WaterFlowModel
        {
            public FailingWaterFlowModel() : base(new WFDProject()) { }
            /// <summary>
            /// RunModelByApi returns null for every period to simulate a failed engine run.
            /// </summary>
            protected override string RunModelByApi(Period period) { return null; }
        }

        [Fact]
        public void WaterFlowModelStaysFailedWhenAPeriodFails()
        {
            var model = new FailingWaterFlowModel();
            // Two periods are added so the status is checked after more than one failing period
            // has run.
            model.CalculationPeriods.Add(new Period());
            model.CalculationPeriods.Add(new Period());

            model.Execute();

            Assert.Equal(ActivityStatus.Failed, model.Status);
        }

        [Fact]
        public void WaterFlowRunFailsWhenItsInputCannotBeWrittenOrItsStatusFileIsCutShort()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject { WorkingDirectory = files.Directory };
                files.ImportInto(project);
                // WorkingDirectory is static and ends with a separator because later paths are
                // built by appending file names with +.
                WaterFlowModelApi.WorkingDirectory = Path.Combine(files.Directory, "WaterFlowModel0D") + Path.DirectorySeparatorChar;
                WaterFlowModelApi.UpdateDirectory();
                var period = new Period { StartTime = new DateTime(2015, 1, 1) };
                // The first run succeeds and writes the output file whose path it returns.
                var output = WaterFlowModelApi.RunModel(project.WFDNetwork, period, project.KnowledgeBaseModel.WaterSubstance);
                Assert.True(File.Exists(output));

                // the segment file cannot be written, so the engine is not run (it would delete its output first)
                var segmentFile = WaterFlowModelApi.WorkingDirectory + "segmentFile.txt";
                File.Delete(segmentFile);
                // Replacing segmentFile.txt with a directory of the same name makes writing the
                // segment file fail.
                Directory.CreateDirectory(segmentFile);
                // RunModel returns null, and the earlier output file is expected to still exist
                // afterwards.
                Assert.Null(WaterFlowModelApi.RunModel(project.WFDNetwork, period, project.KnowledgeBaseModel.WaterSubstance));
                Assert.True(File.Exists(output));

                // the status file of a crashed run, without its end line
                File.WriteAllText(WaterFlowModelApi.WorkingDirectory + "wabacore.sta", "0");
                // ModelErrorFileContainsErrors is private static, so it is reached by reflection
                // and invoked with a null target.
                var statusCheck = typeof(WaterFlowModelApi).GetMethod("ModelErrorFileContainsErrors", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.False((bool) statusCheck.Invoke(null, new object[] { project.WFDNetwork }));
            }
        }

        /// <summary>
        /// Preparation and calculation are no-ops, so only the protected ParseOutput is exercised
        /// through Parse.
        /// </summary>
        private class OutputOnlyEcologyRunner : StandardizedCsvFileEcologyRunner
        {
            protected override void PrepareEcologyRunner() {}
            protected override void Calculate() {}
            public void Parse(WFDProject project, WFDNetworkCoverage coverage)
            {
                // Supported metrics and the project's surface water units are passed so that
                // output rows can be matched to coverages.
                ParseOutput(project.KnowledgeBaseModel.SupportedMetrics, project.WFDNetwork.SurfaceWaterUnits, new[] { coverage });
            }
        }

        [Fact]
        public void EcologyOutputWithoutAKnownUnitLeavesTheCoverageAsItIs()
        {
            // A random folder under the temp path keeps this output file apart from other runs.
            var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllLines(Path.Combine(directory, "Outputdata.csv"), new[] {
                "ID;Waterbody;Watertype;Meandering;Shading;Weirs;Banks;LevelControl;Maintenance;Shipping;Connectivity;BOD;Chloride;P-total;N-total;EQRfytoplankton;EQRaquaflora;EQRmacroinv;EQRfish",
                "X9;WB1;M14;1;1;1;1;1;1;1;1;1;1;1;1;0.5;0.5;0.5;0.5" });
            var coverage = new WFDNetworkCoverage("FISH");

            new OutputOnlyEcologyRunner { WorkDirectory = directory }.Parse(new WFDProject(), coverage);

            // No unit matched the row, so no features are added to the coverage.
            Assert.Empty(coverage.Features);
            Directory.Delete(directory, true);
        }
    }
}
