// Stand-in for delwaq1.exe, the input processor of the water quality engine, which the WFD Explorer's
// water quality model (DalreNix.Plugins.WFDExplorer.Models.WaterQualityModelApi.RunModel1D) starts as
// "delwaq1.exe stofbal.inp -np -krwv" in its working directory before delwaq2.exe. The real engine
// cannot be had. Like it, this one reads the input file and the files it includes (INCLUDE 'path'):
//  - includes_dalrenix/sublist.inc (quoted substance names), nr_seg.inc (number of segments),
//    loads.inc (number of loads, per load its segment and quoted item, then per item ITEM 'item',
//    CONCENTRATION names, DATA names and the values, in kg/y) and decay.inc (CONSTANTS Temp DATA value;
//    PARAMETERS K_<substance> and kT_<substance> ALL DATA, one value per segment), as
//    WaterQualityModelFileFactory writes them;
//  - includes_wabacore/wabacore.vol, .noq, .exc and .bnd, as the wabacore stand-in writes them;
// checks them and writes <run>.lst (a summary and the errors) and, without errors, the work file
// <run>.wrk for delwaq2: substances, segment volumes (m3), exchanges (from, to, flow in m3/s), the
// load per segment and substance (g/s) and the first-order decay rate per segment and substance
// (1/s): K (1/day) * kT ^ (Temp - 20), Temp 20 when not given. Nothing of the real processing
// (processes library, time series, numerical schemes) is done.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Delwaq1
{
    public static class Program
    {
        private const double SecondsPerYear = 365 * 86400.0;

        private class Token
        {
            public string Text;
            public bool Quoted;
        }

        private static readonly List<string> Errors = new List<string>();
        private static readonly List<string> Report = new List<string>();

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: delwaq1.exe input.inp [options]");
                return 1;
            }
            var input = Path.HasExtension(args[0]) ? args[0] : args[0] + ".inp";
            var run = Path.GetFileNameWithoutExtension(input);
            var workFile = run + ".wrk";
            if (File.Exists(workFile))
            {
                File.Delete(workFile);
            }

            var includes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(input))
            {
                Errors.Add("Input file " + input + " not found");
            }
            else
            {
                var tokens = Tokens(input);
                for (int i = 0; i < tokens.Count - 1; i++)
                {
                    if (tokens[i].Text.Equals("INCLUDE", StringComparison.OrdinalIgnoreCase))
                    {
                        var path = tokens[i + 1].Text.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
                        includes[Path.GetFileName(path)] = path;
                        if (!File.Exists(path))
                        {
                            Errors.Add("Included file " + path + " not found");
                        }
                    }
                }
                // Here the input must include each of these eight files by its file name, or the
                // run fails. The real delwaq1 reads its input by blocks and takes INCLUDE files of
                // any name.
                foreach (var name in new[] { "sublist.inc", "nr_seg.inc", "loads.inc", "decay.inc", "wabacore.vol", "wabacore.noq", "wabacore.exc", "wabacore.bnd" })
                {
                    if (!includes.ContainsKey(name))
                    {
                        Errors.Add("The input includes no " + name);
                    }
                }
            }

            if (Errors.Count == 0)
            {
                try
                {
                    Process(includes, workFile);
                }
                catch (ArgumentOutOfRangeException)
                {
                    Errors.Add("An included file ends before its data");
                }
            }
            Report.AddRange(Errors.Select(e => "ERROR: " + e));
            File.WriteAllLines(run + ".lst", Report);
            foreach (var error in Errors)
            {
                Console.Error.WriteLine(error);
            }
            return Errors.Count == 0 ? 0 : 1;
        }

        private static void Process(Dictionary<string, string> includes, string workFile)
        {
            var substances = Tokens(includes["sublist.inc"]).Where(t => t.Quoted).Select(t => t.Text).ToList();
            var segmentCount = (int)Number(Tokens(includes["nr_seg.inc"]).First());
            var volumes = Tokens(includes["wabacore.vol"]).Select(Number).ToList();
            var exchangeTokens = Tokens(includes["wabacore.exc"]);
            var exchangeCount = (int)Number(Tokens(includes["wabacore.noq"]).First());
            var boundaryCount = (int)Number(Tokens(includes["wabacore.bnd"]).First());
            Report.Add(string.Format("Substances: {0} ({1})", substances.Count, string.Join(", ", substances)));
            Report.Add(string.Format("Segments: {0}", segmentCount));
            Report.Add(string.Format("Exchanges: {0}, of which with the {1} boundaries (concentration 0): {2}", exchangeCount, boundaryCount,
                Enumerable.Range(0, exchangeTokens.Count / 3).Count(i => Number(exchangeTokens[3 * i]) < 0 || Number(exchangeTokens[3 * i + 1]) < 0)));
            if (volumes.Count != segmentCount)
            {
                Errors.Add(string.Format("{0} volumes for {1} segments", volumes.Count, segmentCount));
            }
            if (exchangeTokens.Count != 3 * exchangeCount)
            {
                Errors.Add(string.Format("The exchange table does not hold {0} exchanges", exchangeCount));
            }
            for (int i = 0; i < exchangeTokens.Count; i += 3)
            {
                if (Number(exchangeTokens[i]) > segmentCount || Number(exchangeTokens[i + 1]) > segmentCount)
                {
                    Errors.Add("An exchange runs to a segment beyond " + segmentCount);
                }
            }

            var loads = ReadLoads(includes["loads.inc"], substances, segmentCount);
            var rates = ReadDecay(includes["decay.inc"], substances, segmentCount);
            if (Errors.Count > 0)
            {
                return;
            }

            using (var writer = new StreamWriter(workFile))
            {
                writer.WriteLine("; work file of delwaq1 for delwaq2");
                writer.WriteLine("substances {0}", substances.Count);
                substances.ForEach(writer.WriteLine);
                writer.WriteLine("segments {0}", segmentCount);
                volumes.ForEach(v => writer.WriteLine(v.ToString("R", CultureInfo.InvariantCulture)));
                writer.WriteLine("exchanges {0}", exchangeCount);
                for (int i = 0; i < exchangeTokens.Count; i += 3)
                {
                    writer.WriteLine("{0} {1} {2}", exchangeTokens[i].Text, exchangeTokens[i + 1].Text, exchangeTokens[i + 2].Text);
                }
                writer.WriteLine("loads");
                WriteTable(writer, loads);
                writer.WriteLine("decay");
                WriteTable(writer, rates);
            }
        }

        /// <summary>
        /// Load per segment and substance in g/s.
        /// </summary>
        private static double[,] ReadLoads(string path, List<string> substances, int segmentCount)
        {
            var loads = new double[segmentCount, substances.Count];
            var tokens = Tokens(path);
            int count = (int)Number(tokens[0]);
            var itemSegments = new Dictionary<string, int>();
            int p = 1;
            for (int i = 0; i < count; i++, p += 4)
            {
                var segment = (int)Number(tokens[p]);
                if (segment < 1 || segment > segmentCount)
                {
                    Errors.Add(string.Format("Load '{0}' is on segment {1}, which does not exist", tokens[p + 1].Text, segment));
                    return loads;
                }
                itemSegments[tokens[p + 1].Text] = segment - 1;
            }

            int ignored = 0;
            while (p < tokens.Count)
            {
                if (!tokens[p].Text.Equals("ITEM", StringComparison.OrdinalIgnoreCase) || !itemSegments.ContainsKey(tokens[p + 1].Text))
                {
                    Errors.Add("loads.inc: ITEM of a defined load expected instead of '" + tokens[p].Text + "'");
                    return loads;
                }
                var segment = itemSegments[tokens[p + 1].Text];
                p += 2;
                while (p < tokens.Count && !tokens[p].Text.Equals("DATA", StringComparison.OrdinalIgnoreCase))
                {
                    p++;
                }
                var names = new List<string>();
                for (p++; p < tokens.Count && tokens[p].Quoted; p++)
                {
                    names.Add(tokens[p].Text);
                }
                foreach (var name in names)
                {
                    var value = Number(tokens[p++]);
                    var substance = substances.IndexOf(name);
                    if (substance < 0)
                    {
                        ignored++;
                        continue;
                    }
                    loads[segment, substance] += value * 1000 / SecondsPerYear;
                }
            }
            Report.Add(string.Format("Loads: {0}; values for substances not modelled, ignored: {1}", count, ignored));
            return loads;
        }

        /// <summary>
        /// First-order decay rate per segment and substance in 1/s.
        /// </summary>
        private static double[,] ReadDecay(string path, List<string> substances, int segmentCount)
        {
            var constants = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            var parameters = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase);
            var tokens = Tokens(path);
            int p = 0;
            while (p < tokens.Count)
            {
                var keyword = tokens[p++].Text.ToUpperInvariant();
                var names = new List<string>();
                while (p < tokens.Count && !tokens[p].Text.Equals("DATA", StringComparison.OrdinalIgnoreCase))
                {
                    if (!tokens[p].Text.Equals("ALL", StringComparison.OrdinalIgnoreCase)) names.Add(tokens[p].Text);
                    p++;
                }
                p++;
                if (keyword == "CONSTANTS")
                {
                    names.ForEach(n => constants[n] = Number(tokens[p++]));
                }
                else if (keyword == "PARAMETERS")
                {
                    names.ForEach(n => parameters[n] = new double[segmentCount]);
                    for (int segment = 0; segment < segmentCount; segment++)
                    {
                        names.ForEach(n => parameters[n][segment] = Number(tokens[p++]));
                    }
                }
                else
                {
                    Errors.Add("decay.inc: CONSTANTS or PARAMETERS expected instead of '" + keyword + "'");
                    break;
                }
            }

            double temperature;
            if (!constants.TryGetValue("Temp", out temperature))
            {
                temperature = 20;
            }
            Report.Add(string.Format(CultureInfo.InvariantCulture, "Temperature: {0}", temperature));
            var rates = new double[segmentCount, substances.Count];
            for (int s = 0; s < substances.Count; s++)
            {
                double[] rate, coefficient;
                if (!parameters.TryGetValue("K_" + substances[s], out rate))
                {
                    continue;
                }
                parameters.TryGetValue("kT_" + substances[s], out coefficient);
                Report.Add("Decay: " + substances[s]);
                for (int segment = 0; segment < segmentCount; segment++)
                {
                    var factor = coefficient == null ? 1 : Math.Pow(coefficient[segment], temperature - 20);
                    rates[segment, s] = rate[segment] * factor / 86400;
                }
            }
            return rates;
        }

        private static void WriteTable(TextWriter writer, double[,] table)
        {
            for (int segment = 0; segment < table.GetLength(0); segment++)
            {
                writer.WriteLine(string.Join(" ", Enumerable.Range(0, table.GetLength(1)).Select(s => table[segment, s].ToString("R", CultureInfo.InvariantCulture))));
            }
        }

        private static double Number(Token token)
        {
            double value;
            if (token.Quoted || !double.TryParse(token.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                Errors.Add("Number expected instead of '" + token.Text + "'");
                return 0;
            }
            return value;
        }

        /// <summary>
        /// The words of a file, without comments (from ';' to the end of the line); a quoted word keeps
        /// its spaces.
        /// </summary>
        private static List<Token> Tokens(string path)
        {
            var tokens = new List<Token>();
            foreach (var line in File.ReadAllLines(path))
            {
                int i = 0;
                while (i < line.Length && line[i] != ';')
                {
                    if (char.IsWhiteSpace(line[i]))
                    {
                        i++;
                    }
                    else if (line[i] == '\'')
                    {
                        int end = line.IndexOf('\'', i + 1);
                        if (end < 0) end = line.Length;
                        tokens.Add(new Token { Text = line.Substring(i + 1, end - i - 1), Quoted = true });
                        i = end + 1;
                    }
                    else
                    {
                        int start = i;
                        while (i < line.Length && !char.IsWhiteSpace(line[i]) && line[i] != ';') i++;
                        tokens.Add(new Token { Text = line.Substring(start, i - start) });
                    }
                }
            }
            return tokens;
        }
    }
}
