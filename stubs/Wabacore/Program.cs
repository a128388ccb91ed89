// Stand-in for wabacore.exe, the water balance engine that the WFD Explorer's water flow model starts
// (DalreNix.Plugins.WFDExplorer.Models.WaterFlowModelApi.RunModel) from a copy of the program's
// WaterFlowModel0D folder as
//   wabacore.exe "<segment file>" "<link file>" "<output file>" dumpseghyd
// The real engine cannot be had. This one reads the two files WaterFlowModelFileFactory writes (one
// segment per source node: id, quoted name, volume, surface, length; one exchange per row: quoted
// exchange, from and to names ('-out-' is outside the network), True for a percentage, value) and
// computes a plain steady water balance, not the real engine's:
//  - absolute flows (False) are taken as given, inflows from and outflows to '-out-' too;
//  - what a segment receives and does not give off by absolute flows is shared over its percentage
//    rows by their percentages, the rest leaves the network there; a segment that gives off more
//    than it receives is supplied from outside; the percentage flows are repeated until they settle.
// Beside the output file it writes:
//  - the output file: a header, then per row of the link file its quoted name, the numbers of the
//    segments it runs from and to (0 outside) and its flow (m3/s) in that direction;
//  - wabacore.sta: a node number (0 for none) and "Normal end" or the error;
//  - for the water quality engine stand-in (delwaq1): wabacore.vol (volume per segment), wabacore.noq
//    (number of exchanges), wabacore.exc (from, to, flow per exchange; boundaries negative) and
//    wabacore.bnd (boundary names);
//  - with dumpseghyd, seghyd.his: volume and throughflow per segment in the history file layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Wabacore
{
    public static class Program
    {
        private const string Outside = "-out-";

        private class Segment
        {
            public string Name;
            public double Volume;
            public double Inflow;
            public double GivenOff;
            public double Received;
            public double Remaining;
            public double Percentage;
            public double Throughflow;
        }

        private class Exchange
        {
            public string Name;
            public int From; // segment index, -1 outside
            public int To;
            public bool IsPercentage;
            public double Value;
            public double Flow;
            public bool ClosesBalance;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: wabacore.exe segmentfile linkfile outputfile [dumpseghyd]");
                return 1;
            }
            var directory = Path.GetDirectoryName(Path.GetFullPath(args[2]));
            var statusFile = Path.Combine(directory, "wabacore.sta");
            foreach (var earlier in new[] { args[2], statusFile })
            {
                if (File.Exists(earlier))
                {
                    File.Delete(earlier);
                }
            }

            var segments = new List<Segment>();
            var exchanges = new List<Exchange>();
            int errorNode;
            var error = Read(args[0], args[1], segments, exchanges);
            if (error == null)
            {
                error = Balance(segments, exchanges, out errorNode);
            }
            else
            {
                errorNode = 0;
            }
            if (error != null)
            {
                File.WriteAllLines(statusFile, new[] { errorNode.ToString(CultureInfo.InvariantCulture), error });
                Console.Error.WriteLine(error);
                return 1;
            }

            WriteOutput(args[2], exchanges);
            WriteQualityFiles(directory, segments, exchanges);
            if (args.Skip(3).Any(a => a.Equals("dumpseghyd", StringComparison.OrdinalIgnoreCase)))
            {
                WriteHistory(Path.Combine(directory, "seghyd.his"), segments);
            }
            File.WriteAllLines(statusFile, new[] { "0", "Normal end" });
            return 0;
        }

        private static string Read(string segmentFile, string linkFile, List<Segment> segments, List<Exchange> exchanges)
        {
            var index = new Dictionary<string, int>();
            foreach (var tokens in File.ReadAllLines(segmentFile).Skip(1).Select(Tokens).Where(t => t.Count > 0))
            {
                if (tokens.Count < 4)
                {
                    return "Incomplete segment line in the segment file";
                }
                index[tokens[1]] = segments.Count;
                segments.Add(new Segment { Name = tokens[1], Volume = Number(tokens[2]) });
            }
            foreach (var tokens in File.ReadAllLines(linkFile).Skip(1).Select(Tokens).Where(t => t.Count > 0))
            {
                if (tokens.Count < 5)
                {
                    return "Incomplete exchange line in the link file";
                }
                var exchange = new Exchange
                    {
                        Name = tokens[0],
                        IsPercentage = tokens[3].Equals("True", StringComparison.OrdinalIgnoreCase),
                        Value = Number(tokens[4])
                    };
                foreach (var end in new[] { tokens[1], tokens[2] })
                {
                    int segment = -1;
                    if (end != Outside && !index.TryGetValue(end, out segment))
                    {
                        return "Exchange '" + exchange.Name + "' names an unknown segment '" + end + "'";
                    }
                    if (end == tokens[1]) exchange.From = segment; else exchange.To = segment;
                }
                exchanges.Add(exchange);
            }
            return null;
        }

        /// <summary>
        /// Steady water balance; adds the supply and outflow exchanges with the outside that close it.
        /// </summary>
        private static string Balance(List<Segment> segments, List<Exchange> exchanges, out int errorNode)
        {
            errorNode = 0;
            foreach (var exchange in exchanges.Where(e => e.IsPercentage))
            {
                if (exchange.From < 0)
                {
                    return "Exchange '" + exchange.Name + "' takes a percentage of the outside";
                }
                segments[exchange.From].Percentage += exchange.Value;
            }
            for (int i = 0; i < segments.Count; i++)
            {
                if (segments[i].Percentage > 100.0001)
                {
                    errorNode = i + 1;
                    return "The percentage flows leaving this node add up to more than 100";
                }
            }

            foreach (var exchange in exchanges.Where(e => !e.IsPercentage))
            {
                exchange.Flow = exchange.Value;
                if (exchange.From >= 0)
                {
                    segments[exchange.From].GivenOff += exchange.Flow;
                }
            }
            double change = double.MaxValue;
            for (int iteration = 0; change > 1e-12 * (1 + segments.Sum(s => s.Remaining)); iteration++)
            {
                if (iteration == 100000)
                {
                    return "No water balance found: the percentage flows do not settle";
                }
                foreach (var exchange in exchanges.Where(e => e.IsPercentage))
                {
                    exchange.Flow = exchange.Value / 100 * segments[exchange.From].Remaining;
                }
                segments.ForEach(s => s.Inflow = 0);
                foreach (var exchange in exchanges.Where(e => e.To >= 0))
                {
                    segments[exchange.To].Inflow += exchange.Flow;
                }
                change = 0;
                foreach (var segment in segments)
                {
                    segment.Received = segment.Inflow - segment.GivenOff;
                    var remaining = Math.Max(0, segment.Received);
                    change = Math.Max(change, Math.Abs(remaining - segment.Remaining));
                    segment.Remaining = remaining;
                }
            }

            foreach (var exchange in exchanges.Where(e => e.IsPercentage))
            {
                exchange.Flow = exchange.Value / 100 * segments[exchange.From].Remaining;
            }
            for (int i = 0; i < segments.Count; i++)
            {
                var segment = segments[i];
                // what is left of rounding does not count
                var tolerance = 1e-9 * (1 + segment.Inflow);
                if (segment.Received < -tolerance)
                {
                    exchanges.Add(new Exchange { Name = segment.Name + " supply", From = -1, To = i, Flow = -segment.Received, ClosesBalance = true });
                }
                var leaving = segment.Remaining * (1 - segment.Percentage / 100);
                if (leaving > tolerance)
                {
                    exchanges.Add(new Exchange { Name = segment.Name + " outflow", From = i, To = -1, Flow = leaving, ClosesBalance = true });
                }
            }
            foreach (var exchange in exchanges.Where(e => e.From >= 0))
            {
                segments[exchange.From].Throughflow += exchange.Flow;
            }
            return null;
        }

        private static void WriteOutput(string path, IEnumerable<Exchange> exchanges)
        {
            var lines = new List<string> { "Exchange FromSegment ToSegment Flow" };
            // Only the rows of the link file; the exchanges that close the balance are in wabacore.exc.
            lines.AddRange(exchanges.Where(e => !e.ClosesBalance).Select(e => string.Format(CultureInfo.InvariantCulture, "'{0}' {1} {2} {3}", e.Name, e.From + 1, e.To + 1, e.Flow)));
            File.WriteAllLines(path, lines);
        }

        private static void WriteQualityFiles(string directory, List<Segment> segments, List<Exchange> exchanges)
        {
            var volumes = new List<string> { "; volume (m3) per segment" };
            volumes.AddRange(segments.Select(s => s.Volume.ToString("R", CultureInfo.InvariantCulture)));
            File.WriteAllLines(Path.Combine(directory, "wabacore.vol"), volumes);

            File.WriteAllText(Path.Combine(directory, "wabacore.noq"), exchanges.Count + " ; number of exchanges\n");

            var boundaries = new List<string>();
            var pointers = new List<string> { "; from to flow (m3/s); a negative number is a boundary of wabacore.bnd" };
            foreach (var exchange in exchanges)
            {
                if (exchange.From < 0 || exchange.To < 0)
                {
                    boundaries.Add("'" + exchange.Name + "'");
                }
                var outside = -boundaries.Count;
                pointers.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                    exchange.From < 0 ? outside : exchange.From + 1, exchange.To < 0 ? outside : exchange.To + 1, exchange.Flow));
            }
            File.WriteAllLines(Path.Combine(directory, "wabacore.exc"), pointers);
            boundaries.Insert(0, boundaries.Count + " ; number of boundaries");
            File.WriteAllLines(Path.Combine(directory, "wabacore.bnd"), boundaries);
        }

        /// <summary>
        /// History file layout: 160 characters of title, number of variables, number of locations,
        /// 20 characters per variable name, per location its number and 20 characters of name, then the
        /// time and per location the values of all variables.
        /// </summary>
        private static void WriteHistory(string path, List<Segment> segments)
        {
            using (var writer = new BinaryWriter(File.Create(path), Encoding.ASCII))
            {
                writer.Write(Fixed("Water balance per segment (wabacore stand-in)", 160));
                writer.Write(2);
                writer.Write(segments.Count);
                writer.Write(Fixed("Volume", 20));
                writer.Write(Fixed("Throughflow", 20));
                for (int i = 0; i < segments.Count; i++)
                {
                    writer.Write(i + 1);
                    writer.Write(Fixed(segments[i].Name, 20));
                }
                writer.Write(0);
                foreach (var segment in segments)
                {
                    writer.Write((float)segment.Volume);
                    writer.Write((float)segment.Throughflow);
                }
            }
        }

        private static char[] Fixed(string text, int length)
        {
            return text.PadRight(length).Substring(0, length).Select(c => c < 128 ? c : '?').ToArray();
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits a line into words; a quoted word keeps its spaces.
        /// </summary>
        private static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                }
                else if (line[i] == '\'')
                {
                    int end = line.IndexOf('\'', i + 1);
                    if (end < 0) end = line.Length;
                    tokens.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
                    tokens.Add(line.Substring(start, i - start));
                }
            }
            return tokens;
        }
    }
}
