/*
 * Loads EcologyKnowledgeModel from its tables and checks the water types, control variables,
 * metrics and legends it reads. CalculateMetrics is fed control values and must follow each
 * metric's tree for the water type to a leaf, returning one result per metric plus the ECOLT
 * total. The helpers look up water types and variables by name, turn name/value pairs into a
 * dictionary, and print scores with the invariant culture so that decimals always use a dot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.Importer;
using Xunit;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.Tests
{
    /// <summary>
    /// Runs the knowledge base on its embedded tables (src/Resources of WFDExplorer.EcologyKnowledgeBase.DecisionTrees). Expected scores follow
    /// the trees in EcoRules.csv by hand and are read from EKR.csv.
    /// </summary>
    public class EcologyKnowledgeModelTest
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test loads its own model.
        /// </summary>
        private readonly EcologyKnowledgeModel model = new EcologyKnowledgeModel();

        private IWaterType WaterType(string name)
        {
            return model.SupportedWaterTypes.Single(w => w.Name == name);
        }

        private IDictionary<IEcologicalVariable, float> Values(params object[] nameValuePairs)
        {
            var values = new Dictionary<IEcologicalVariable, float>();
            for (var i = 0; i < nameValuePairs.Length; i += 2)
            {
                // Pairs are read two at a time: even slots hold variable names and odd slots hold
                // values, converted to float. Single throws if a name matches no variable or more
                // than one.
                values[model.SupportedControlVariables.Single(v => v.Name == (string) nameValuePairs[i])] = Convert.ToSingle(nameValuePairs[i + 1]);
            }
            return values;
        }

        private static string Scores(IDictionary<IEcologicalVariable, IEcoResult> results)
        {
            // Results are joined in the dictionary's enumeration order, which the expected strings
            // follow.
            return string.Join(" ", results.Select(r => r.Key.Name + "=" + r.Value.Score.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
        }

        [Fact]
        public void LoadsWaterTypesVariablesMetricsAndLegendsFromTheTables()
        {
            Assert.Equal(new[] { "M14", "M20", "R04", "R05", "Unknown" }, model.SupportedWaterTypes.Select(w => w.Name));
            Assert.Equal("Streams", ((WaterType) WaterType("R04")).ClusterName);
            Assert.Equal(new[] { "P", "N", "Shore" }, model.SupportedControlVariables.Select(v => v.Name));
            Assert.Equal(0.15f, ((ISubstance) model.SupportedControlVariables.First()).ReferenceConcentration);
            Assert.False(model.SupportedControlVariables.Last() is ISubstance);
            Assert.True(model.SupportedMetrics.All(m => m.IsMetric));
            Assert.Equal("ECOLT", model.TotalMetric.Name);
            Assert.Equal("Q", model.WaterSubstance.Name);

            var legend = model.SupportedMetrics.First().EcoLegend;
            Assert.Equal(new[] { "1 bad", "2 poor", "3 moderate", "4 good", "5 high" }, legend.Select(l => l.Name));
            Assert.Equal(Color.Red.ToArgb(), legend[0].Color.ToArgb());
            // 0.2 is the upper bound of the first class, "1 bad".
            Assert.Equal(0.2f, legend[0].Max);
            // the open upper class of P makes its maximum unbounded
            Assert.Equal(float.MaxValue, model.SupportedControlVariables.First().MaxValue);
        }

        [Fact]
        public void ScoresLakeByFollowingEachTreeToItsLeaf()
        {
            // PHYTOPL: P 0.12 >= 0.1 -> T2, N 2.5 >= 2 -> E3; AQFLORA: Shore 2 >= 2 -> T2, P < 0.15 -> E2;
            // BENTINV: Shore >= 2 -> E2; FISH: P < 0.2 -> E1; ECOLT is the lowest
            var results = model.CalculateMetrics(WaterType("M20"), Values("P", 0.12, "N", 2.5, "Shore", 2));

            // ECOLT 0.35 equals the lowest metric score, PHYTOPL's.
            Assert.Equal("PHYTOPL=0.35 AQFLORA=0.55 BENTINV=0.65 FISH=0.7 ECOLT=0.35", Scores(results));
            var phytoplankton = results.First().Value;
            Assert.Equal(31, phytoplankton.Number);
            // Dev equals the P value passed in, 0.12.
            Assert.Equal(0.12f, phytoplankton.Dev);
        }

        [Fact]
        public void MetricWithoutTreeInTheClusterGetsNoValueAndStaysOutOfTheTotal()
        {
            // streams have no phytoplankton tree; AQFLORA: Shore 1 < 2 -> E1; BENTINV: P 0.25 >= 0.2 -> E3; FISH: Shore < 3 -> E1
            var results = model.CalculateMetrics(WaterType("R04"), Values("P", 0.25, "Shore", 1));

            // PHYTOPL gets -999.9. ECOLT 0.3 is the lowest of the other three scores, so that
            // value is left out of the total.
            Assert.Equal("PHYTOPL=-999.9 AQFLORA=0.7 BENTINV=0.3 FISH=0.6 ECOLT=0.3", Scores(results));
        }

        [Fact]
        public void ControlVariablesOfAWaterTypeAreThoseOfItsCluster()
        {
            // R05 gets only P and Shore, while M14 gets all three, in the order of the variable
            // table.
            Assert.Equal(new[] { "P", "Shore" }, model.GetControlVariablesForWaterType(WaterType("R05")).Select(v => v.Name));
            Assert.Equal(new[] { "P", "N", "Shore" }, model.GetControlVariablesForWaterType(WaterType("M14")).Select(v => v.Name));
        }

        [Theory]
        [InlineData("P", 0.05, true)]
        [InlineData("P", -0.1, false)]
        [InlineData("Shore", 2, true)]
        [InlineData("Shore", 1.5, false)]
        [InlineData("Shore", 4, false)]
        [InlineData("Chloride", 1, false)]
        public void ControlValueIsValidWithinTheLegendRangeAndWholeUnlessFormatIsF(string name, double value, bool valid)
        {
            // P accepts fractions but not negative values. Shore rejects 1.5 (not whole) and 4
            // (out of range). An unknown name returns false rather than throwing.
            Assert.Equal(valid, model.IsControlVariableValid(name, (float) value));
        }

        [Fact]
        public void UnknownOrMissingWaterTypesThrow()
        {
            Assert.Throws<ArgumentNullException>(() => model.GetControlVariablesForWaterType(null));
            Assert.Throws<KeyNotFoundException>(() => model.GetControlVariablesForWaterType(new WaterType { Name = "XX" }));
            // A water type that is not the model's own WaterType class makes CalculateMetrics
            // throw InvalidCastException.
            Assert.Throws<InvalidCastException>(() => model.CalculateMetrics(new OtherWaterType(), Values("P", 0.1)));
        }

        [Fact]
        public void MissingTableLoadsAsEmpty()
        {
            // The first table name is not among the tables, so no water types load, yet the other
            // tables still load and give 11 rules.
            var data = EcologyModelImporter.Import("Missing.csv", "EcoRules.csv", "EKR.csv", "ControlVariables.csv", "Metrics.csv", "VariablesCluster.csv");

            Assert.Empty(data.WaterTypes);
            Assert.Equal(11, data.KnowledgeRules.Count);
        }

        private class OtherWaterType : IWaterType
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }
    }
}
