// Stand-in for QBW.EXE, the DOS assessment program of QBWAT, which the WFD Explorer runs inside
// DOSBox (see WFDExplorer.EcologyKnowledgeBase.QBWAT.QbWatModel). The real program cannot be had.
// Like it, this one is started as "QBW.EXE <input> <output> /Q /F /N <exclude switches>" in the
// folder that holds both files. It reads the comma-separated input (a "monster" row with the
// sample names, a "type" row, for other aquatic flora the vegetation rows, then one row per species
// with one value per sample) and writes, for every group not excluded (/A other aquatic flora,
// group 2; /D fish, group 4), a main score line and numbered sub-metric lines with one value per
// sample. The scores are plain figures computed from the input, not the real assessment:
//   x.1 species richness: species present in the sample / species in the input (other aquatic
//       flora: "macrofyten soorten"),
//   x.1.1 the number of species present,
//   x.2 abundance: total abundance of the sample / the highest total of all samples (other aquatic
//       flora: "abundantie groeivormen"),
//   2.3 submerged cover: submers / 100 (other aquatic flora; "-" when not given),
// and the main score is the mean of the sub-metric scores of the sample.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace QBW
{
    public static class Program
    {
        private static readonly string[] VegetationRows = { "submers", "oever", "flab", "kroos", "emers", "drijvend", "ge2", "ge3" };

        public static int Main(string[] args)
        {
            var files = args.Where(a => !a.StartsWith("/")).ToList();
            if (files.Count < 2)
            {
                Console.Error.WriteLine("usage: QBW.EXE input output [/switches]");
                return 1;
            }
            var switches = args.Where(a => a.StartsWith("/")).Select(a => a.ToUpperInvariant()).ToList();

            var rows = File.ReadAllLines(files[0]).Where(l => l.Trim() != "").Select(l => l.Split(',')).ToList();
            var sampleNames = rows.First(r => r[0] == "monster").Skip(1).ToList();
            var submers = rows.FirstOrDefault(r => r[0] == "submers");
            var species = rows.Where(r => r[0] != "monster" && r[0] != "type" && !VegetationRows.Contains(r[0])).ToList();

            var output = new StringBuilder();
            output.Append("monster," + string.Join(",", sampleNames.ToArray()) + "\r\n");
            if (!switches.Contains("/A"))
            {
                AppendGroup(output, "Overige waterflora", 2, sampleNames.Count, species, submers);
            }
            if (!switches.Contains("/D"))
            {
                AppendGroup(output, "Vissen", 4, sampleNames.Count, species, null);
            }
            File.WriteAllText(files[1], output.ToString());
            return 0;
        }

        private static void AppendGroup(StringBuilder output, string name, int number, int sampleCount, IList<string[]> species, string[] submers)
        {
            var totals = Enumerable.Range(0, sampleCount).Select(i => species.Sum(s => Value(s, i))).ToList();
            var counts = Enumerable.Range(0, sampleCount).Select(i => species.Count(s => Value(s, i) > 0)).ToList();
            var maxTotal = totals.Count > 0 ? totals.Max() : 0;

            var richness = counts.Select(c => species.Count > 0 ? (float?) c / species.Count : null).ToList();
            var abundance = totals.Select(t => maxTotal > 0 ? (float?) t / maxTotal : null).ToList();
            var subScores = new List<IList<float?>> { richness, abundance };
            if (submers != null)
            {
                subScores.Add(Enumerable.Range(0, sampleCount)
                    .Select(i => Cell(submers, i) == "" ? null : (float?) Math.Min(1f, Value(submers, i) / 100f)).ToList());
            }
            var main = Enumerable.Range(0, sampleCount).Select(i =>
                {
                    var known = subScores.Where(s => s[i].HasValue).Select(s => s[i].Value).ToList();
                    return known.Count > 0 ? (float?) known.Average() : null;
                }).ToList();

            AppendLine(output, name, main);
            AppendLine(output, number + (number == 2 ? ".1 eqr: macrofyten soorten" : ".1 eqr: Soortenrijkdom"), richness);
            AppendLine(output, number + ".1.1 Aantal soorten", counts.Select(c => (float?) c).ToList());
            AppendLine(output, number + (number == 2 ? ".2 eqr: abundantie groeivormen" : ".2 eqr: Abundantie"), abundance);
            if (submers != null)
            {
                AppendLine(output, number + ".3 eqr: Bedekking submers", subScores[2]);
            }
        }

        private static void AppendLine(StringBuilder output, string name, IEnumerable<float?> values)
        {
            output.Append(name);
            foreach (var value in values)
            {
                output.Append("," + (value.HasValue ? Math.Round(value.Value, 3).ToString(CultureInfo.InvariantCulture) : "-"));
            }
            output.Append("\r\n");
        }

        private static string Cell(string[] row, int sampleIndex)
        {
            return sampleIndex + 1 < row.Length ? row[sampleIndex + 1].Trim() : "";
        }

        private static float Value(string[] row, int sampleIndex)
        {
            var cell = Cell(row, sampleIndex);
            return cell == "" ? 0f : float.Parse(cell, CultureInfo.InvariantCulture);
        }
    }
}
