// Stand-in for delwaq2.exe, the computing part of the water quality engine, which the WFD Explorer's
// water quality model (DalreNix.Plugins.WFDExplorer.Models.WaterQualityModelApi.RunModel1D) starts as
// "delwaq2.exe stofbal.inp -np -krwv" in its working directory after delwaq1.exe. The real engine
// cannot be had. This one reads the work file <run>.wrk that the delwaq1 stand-in wrote and computes,
// per substance, the plain steady state of a chain of fully mixed segments, not the real engine's:
//   C(i) * (outflow(i) + k(i) * V(i)) = load(i) + sum over exchanges j -> i of flow * C(j)
// with the water from boundaries at concentration 0, loads in g/s, flows in m3/s and k the first-order
// decay rate in 1/s, so C is in g/m3 (mg/l); a segment without outflow or decay that gets a load has
// no steady state and gets -999. The equations are solved by repeated sweeps over the segments. It
// prints "<percentage>% Completed" per substance and writes the final state to <run>_res.map: 160
// characters of title, the number of substances, the number of segments, 20 characters per substance
// name, the time (0) and per segment the concentrations of all substances (4-byte floats).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Delwaq2
{
    public static class Program
    {
        private const float Missing = -999f;

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: delwaq2.exe input.inp [options]");
                return 1;
            }
            var run = Path.GetFileNameWithoutExtension(args[0]);
            var mapFile = run + "_res.map";
            if (File.Exists(mapFile))
            {
                File.Delete(mapFile);
            }
            if (!File.Exists(run + ".wrk"))
            {
                Console.Error.WriteLine("Work file " + run + ".wrk not found; delwaq1 found errors (see " + run + ".lst) or did not run.");
                return 1;
            }

            var lines = File.ReadAllLines(run + ".wrk").Where(l => !l.StartsWith(";")).ToList();
            int p = 0;
            var substances = lines.Skip(p + 1).Take(Count(lines[p])).ToList();
            p += substances.Count + 1;
            var segmentCount = Count(lines[p]);
            var volumes = lines.Skip(p + 1).Take(segmentCount).Select(Number).ToArray();
            p += segmentCount + 1;
            var exchanges = lines.Skip(p + 1).Take(Count(lines[p])).Select(l => l.Split(' ').Select(Number).ToArray()).ToList();
            p += exchanges.Count + 2;
            var loads = lines.Skip(p).Take(segmentCount).Select(Values).ToArray();
            p += segmentCount + 1;
            var rates = lines.Skip(p).Take(segmentCount).Select(Values).ToArray();

            var outflow = new double[segmentCount];
            var inflows = Enumerable.Range(0, segmentCount).Select(i => new List<KeyValuePair<int, double>>()).ToArray();
            foreach (var exchange in exchanges)
            {
                // a negative flow runs from "to" to "from"
                int from = (int)(exchange[2] >= 0 ? exchange[0] : exchange[1]);
                int to = (int)(exchange[2] >= 0 ? exchange[1] : exchange[0]);
                var flow = Math.Abs(exchange[2]);
                if (from > 0)
                {
                    outflow[from - 1] += flow;
                    if (to > 0)
                    {
                        inflows[to - 1].Add(new KeyValuePair<int, double>(from - 1, flow));
                    }
                }
            }

            var concentrations = new float[segmentCount, substances.Count];
            for (int s = 0; s < substances.Count; s++)
            {
                var c = new double[segmentCount];
                bool settled = false;
                for (int sweep = 0; sweep < 20000 && !settled; sweep++)
                {
                    double change = 0, largest = 1;
                    for (int i = 0; i < segmentCount; i++)
                    {
                        var removal = outflow[i] + rates[i][s] * volumes[i];
                        var supply = loads[i][s] + inflows[i].Sum(f => f.Value * c[f.Key]);
                        var value = removal > 0 ? supply / removal : 0;
                        change = Math.Max(change, Math.Abs(value - c[i]));
                        largest = Math.Max(largest, Math.Abs(value));
                        c[i] = value;
                    }
                    settled = change <= 1e-10 * largest;
                }
                if (!settled)
                {
                    Console.Error.WriteLine("No steady state found for substance " + substances[s] + ": it stays in a part of the network without outflow or decay.");
                    return 1;
                }
                for (int i = 0; i < segmentCount; i++)
                {
                    var stagnant = outflow[i] + rates[i][s] * volumes[i] <= 0 && loads[i][s] > 0;
                    concentrations[i, s] = stagnant ? Missing : (float)c[i];
                }
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0.0}% Completed", 100.0 * (s + 1) / substances.Count));
            }

            using (var writer = new BinaryWriter(File.Create(mapFile), Encoding.ASCII))
            {
                writer.Write(Fixed("Steady state concentrations (delwaq2 stand-in)", 160));
                writer.Write(substances.Count);
                writer.Write(segmentCount);
                substances.ForEach(name => writer.Write(Fixed(name, 20)));
                writer.Write(0);
                for (int i = 0; i < segmentCount; i++)
                {
                    for (int s = 0; s < substances.Count; s++)
                    {
                        writer.Write(concentrations[i, s]);
                    }
                }
            }
            return 0;
        }

        private static char[] Fixed(string text, int length)
        {
            return text.PadRight(length).Substring(0, length).Select(c => c < 128 ? c : '?').ToArray();
        }

        private static int Count(string line)
        {
            return int.Parse(line.Split(' ')[1], CultureInfo.InvariantCulture);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static double[] Values(string line)
        {
            return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
        }
    }
}
