// Stand-in for EEE3.exe and EEE4.exe, the neural-network ecology programs that the WFD Explorer's
// ecology model starts (DalreNix.Plugins.WFDExplorer.Models.EcologyRunner.NeuralNetworkEcologyRunner)
// without arguments in a work directory that holds a copy of the program's Ecology/EEE<version> folder
// and Inputdata.csv. The real programs (neural networks per water type cluster and species group)
// cannot be had. Like them, this one reads Inputdata.csv (';'-separated, a header with the columns
// ID, Waterbody, Watertype, Meandering, Shading, Weirs, Banks, LevelControl, Maintenance, Shipping,
// Connectivity, BOD, Chloride, P-total and N-total, found by name) and writes Outputdata.csv: the
// header and every input line with four scores appended, EQRfytoplankton, EQRaquaflora, EQRmacroinv
// and EQRfish (empty where not scored). The scores are a plain computation, not a neural network. Each
// given input becomes a pressure from 0 (none) to 1 (high): a class variable (1 good to 3 bad) as
// (value - 1) / 2 clipped to 0..1, a concentration (mg/l) as value / (value + h) with h 0.1 for
// P-total, 2 for N-total, 3 for BOD and 200 for Chloride. A score is 1 minus the mean pressure of
// the given inputs of its group:
//   phytoplankton: P-total, N-total (not for streams, the R types, nor ditches, M1, M2 and M8);
//   aquatic flora: P-total, N-total, Banks, LevelControl, Maintenance, Shading;
//   macroinvertebrates: BOD, Chloride, Meandering, Weirs, Banks, Maintenance;
//   fish: Connectivity, Weirs, Shipping, LevelControl, BOD.
// EEE3 and EEE4 are the same program here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace EEE
{
    public static class Program
    {
        private static readonly Dictionary<string, double> HalfPressure = new Dictionary<string, double>
            {
                { "P-total", 0.1 }, { "N-total", 2 }, { "BOD", 3 }, { "Chloride", 200 }
            };

        private static readonly string[][] Groups =
            {
                new[] { "P-total", "N-total" },
                new[] { "P-total", "N-total", "Banks", "LevelControl", "Maintenance", "Shading" },
                new[] { "BOD", "Chloride", "Meandering", "Weirs", "Banks", "Maintenance" },
                new[] { "Connectivity", "Weirs", "Shipping", "LevelControl", "BOD" }
            };

        public static int Main(string[] args)
        {
            var lines = File.ReadAllLines("Inputdata.csv");
            if (lines.Length == 0)
            {
                Console.Error.WriteLine("Inputdata.csv has no header");
                return 1;
            }
            var header = lines[0].Split(';').ToList();
            var output = new List<string> { lines[0] + ";EQRfytoplankton;EQRaquaflora;EQRmacroinv;EQRfish" };
            foreach (var line in lines.Skip(1).Where(l => l.Trim() != ""))
            {
                var fields = line.Split(';');
                var pressures = new Dictionary<string, double>();
                foreach (var name in Groups.SelectMany(g => g).Distinct())
                {
                    double value;
                    var column = header.IndexOf(name);
                    if (column >= 0 && column < fields.Length &&
                        double.TryParse(fields[column], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        pressures[name] = HalfPressure.ContainsKey(name)
                                              ? Math.Max(0, value) / (Math.Max(0, value) + HalfPressure[name])
                                              : Math.Min(1, Math.Max(0, (value - 1) / 2));
                    }
                }

                var typeColumn = header.IndexOf("Watertype");
                var type = Regex.Replace(typeColumn >= 0 && typeColumn < fields.Length ? fields[typeColumn].ToUpperInvariant() : "", "^([MR])0*|[AB]$", "$1");
                var scores = new List<string>();
                for (int g = 0; g < Groups.Length; g++)
                {
                    var given = Groups[g].Where(pressures.ContainsKey).ToList();
                    var scored = given.Count > 0 && (g != 0 || !(type.StartsWith("R") || type == "M1" || type == "M2" || type == "M8"));
                    scores.Add(scored ? (1 - given.Average(n => pressures[n])).ToString("0.000000", CultureInfo.InvariantCulture) : "");
                }
                output.Add(line + ";" + string.Join(";", scores));
            }
            File.WriteAllLines("Outputdata.csv", output);
            return 0;
        }
    }
}
