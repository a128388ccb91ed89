/*
 * Exercises the QBWAT bridge in four ways: building the comma-separated input file from samples,
 * parsing the model's comma-separated output into a metric tree, rejecting output with no main
 * metric, and running the model end to end in a temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT.Tests
{
    public class QbWatTest
    {
        [Fact]
        public void InputFileHoldsSampleRowsVegetationRowsAndOneRowPerSpecies()
        {
            // Only sample A supplies a vegetation value (submers), so B has an empty vegetation
            // list.
            var input = new SampleInput(QbwatType.Macrophytes,
                                        new Sample("s_A", "R04", "Chara=2.5 Elodea=10", "submers=40"),
                                        new Sample("s_B", "R05", "Elodea=3"));

            // Rows are expected to be joined with \r\n with no break after the last one; a row
            // given for only some samples holds a single space for the others, while rows no
            // sample gives default to 0, or 10 and 50 for ge2 and ge3.
            Assert.Equal("monster,s_A,s_B\r\ntype,R04,R05\r\nsubmers,40, \r\noever,0,0\r\nflab,0,0\r\nkroos,0,0\r\n" +
                         "emers,0,0\r\ndrijvend,0,0\r\nge2,10,10\r\nge3,50,50\r\nChara,2.5, \r\nElodea,10,3",
                         QbWatInputFileDataBuilder.CreateInputFileData(input));
        }

        [Fact]
        public void OutputParsesIntoMainMetricWithSubmetricTree()
        {
            const string output = "monster,s_A,w_B\r\nOverige waterflora,0.6,-\r\n2.0.1 Zonder ouder,1,1\r\n" +
                                  "2.1 eqr: Soortenrijkdom,0.5,0.25\r\n2.1.1 Aantal soorten,2,1\r\n2.2 eqr: Abundantie,-/-,\r\n";

            // The first row names the samples, and 2.1.1 is expected to end up under 2.1.
            var score = (QbWatGroupMetricScore) QbWatOutputParser.Parse(output, SpeciesType.HydroBiologic);

            Assert.Equal("Overige waterflora", score.Name);
            // A "-" cell is expected to come back as -999.9.
            Assert.Equal(new[] { 0.6f, -999.9f }, score.ScoreValues);
            // The "eqr: " prefix is cut from names, and the 2.0.1 row, which has no 2.0 row above
            // it, is expected to appear nowhere among the submetrics.
            Assert.Equal(new[] { "Soortenrijkdom", "Abundantie" }, score.Submetrics.Select(m => m.Name));
            // Both "-/-" and an empty cell are expected to map to -999.9.
            Assert.Equal(new[] { -999.9f, -999.9f }, score.Submetrics.Last().ScoreValues);
            var child = ((QbWatGroupMetricScore) score.Submetrics.First()).Submetrics.Single();
            Assert.Equal("Aantal soorten", child.Name);
            Assert.Equal(new[] { 2f, 1f }, child.ScoreValues);
        }

        [Fact]
        public void OutputWithoutMainMetricThrows()
        {
            Assert.Throws<InvalidOperationException>(() => QbWatOutputParser.Parse("Vissen,0.5\r\n", SpeciesType.HydroBiologic));
        }

        [Fact]
        public void RunScoresSamplesThroughDosBoxAndQbwStandIns()
        {
            // A fresh Guid in "N" form keeps repeated runs from sharing a folder.
            var folder = Path.Combine(Path.GetTempPath(), "qbwat" + Guid.NewGuid().ToString("N"));
            var model = new QbWatModel
                {
                    ModelDirectory = folder,
                    ProjectCaseFolder = Path.Combine(folder, "case"),
                    QbwatVersion = 4,
                    TimeOut = 60000
                };

            var score = (QbWatGroupMetricScore) model.Run(new SampleInput(QbwatType.Fish,
                                                                          new Sample("s_A", "R04", "Baars=3 Snoek=1"),
                                                                          new Sample("w_B", "R04", "Baars=2")));

            // two species in all: A holds both (total 4), B one (total 2)
            Assert.Equal("Vissen", score.Name);
            Assert.Equal(new[] { 1f, 0.5f }, score.ScoreValues);
            Assert.Equal(new[] { "Soortenrijkdom", "Abundantie" }, score.Submetrics.Select(m => m.Name));
            // The s_ and w_ name prefixes are expected to become the Station and Waterbody sample
            // types and be dropped from the names.
            Assert.Equal(new[] { "A Station", "B Waterbody" }, score.Samples.Select(s => s.Name + " " + s.MonsterType));
            Assert.True(File.Exists(Path.Combine(folder, "case", "oFish.csv")));
            // Removes the temporary tree recursively, including the case folder.
            Directory.Delete(folder, true);
        }
    }
}
