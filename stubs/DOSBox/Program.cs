// Stand-in for DOSBox.exe, the DOS emulator in which the WFD Explorer runs QBWAT (see
// WFDExplorer.EcologyKnowledgeBase.QBWAT.QbWatModel). The real emulator cannot be had. Like DOSBox
// given a batch file ("DOSBox.exe "<folder>\Run.bat" -exit -noconsole -conf <config>"), it takes the
// batch file's folder as its drive and runs each command line of the batch there, finding the
// program by its DOS name in any case (QBW.EXE, QBW or qbw.exe). The programs are the stand-ins
// shipped beside the batch file, started as they are. The options -exit, -noconsole and -conf are
// accepted; the stand-in always exits when the batch is done, and it has no settings to read.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DOSBox
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string batchFile = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "-conf")
                {
                    i++;
                }
                else if (!args[i].StartsWith("-") && batchFile == null)
                {
                    batchFile = args[i];
                }
            }
            if (batchFile == null || !File.Exists(batchFile))
            {
                Console.Error.WriteLine("DOSBox stand-in: no batch file given or found: " + batchFile);
                return 1;
            }

            var drive = Path.GetDirectoryName(Path.GetFullPath(batchFile));
            foreach (var line in File.ReadAllLines(batchFile).Select(l => l.Trim()))
            {
                if (line == "" || line.StartsWith("@") || line.StartsWith("rem ", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                var separator = line.IndexOf(' ');
                var command = separator < 0 ? line : line.Substring(0, separator);
                var arguments = separator < 0 ? "" : line.Substring(separator + 1).Trim();

                var program = FindProgram(drive, command);
                if (program == null)
                {
                    Console.Error.WriteLine("Illegal command: " + command);
                    continue;
                }
                var process = Process.Start(new ProcessStartInfo(program, arguments)
                    {
                        WorkingDirectory = drive,
                        UseShellExecute = false
                    });
                process.WaitForExit();
            }
            return 0;
        }

        /// <summary>
        /// DOS names ignore case and may leave out the extension.
        /// </summary>
        private static string FindProgram(string drive, string command)
        {
            var names = Path.HasExtension(command) ? new[] { command } : new[] { command + ".exe", command + ".com" };
            return Directory.GetFiles(drive).FirstOrDefault(f => names.Any(n => string.Equals(Path.GetFileName(f), n, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
