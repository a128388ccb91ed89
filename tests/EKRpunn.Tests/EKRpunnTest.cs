/*
 * Runs the EKRpunn executable as a separate process in a fresh temporary folder and compares the
 * Outputdata.csv it writes with expected lines, then checks the version banner. Run is shared by
 * both tests and fails any test whose process exits with a code other than zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EKRpunn.Tests
{
    /// <summary>
    /// Runs EKRpunn.exe the way the WFD Explorer does: no arguments, in a folder that holds mapping.config
    /// and Inputdata.csv. Expected scores are worked out from the formulas, bounds and divisors in Punn.cs.
    /// </summary>
    public class EKRpunnTest
    {
        /// <summary>
        /// Twelve values for the twelve input columns from Oever to Ntot; rows reuse them, so in
        /// most rows only the water type differs.
        /// </summary>
        private const string Values = "2.5;1.8;2;1.5;2;2;1.5;1.2;3;800;0.15;2.5";

        private static string Run(string workingDirectory, string arguments)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EKRpunn.exe");
            var startInfo = new ProcessStartInfo(exe, arguments)
                {
                    WorkingDirectory = workingDirectory,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
            using (var process = Process.Start(startInfo))
            {
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot block the child while the test waits on it.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void ScoresEachLineByWaterTypeCluster()
        {
            // A Guid in the folder name keeps runs from sharing input and output files.
            var folder = Path.Combine(Path.GetTempPath(), "ekrpunn" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Maps program field names to the column headers of the input; the four EQR entries
            // name output columns not in the input, and the last line, without an equals sign,
            // must not stop the run.
            File.WriteAllLines(Path.Combine(folder, "mapping.config"), new[]
                {
                    "ID=WB_ID", "Waterbody=WB_Naam", "Watertype=KRWtype", "Banks=Oever", "LevelControl=Peil",
                    "Maintenance=Onderhoud", "Connectivity=Connect", "Meandering=Meander", "Weirs=Stuwen",
                    "Shading=Schaduw", "Shipping=Scheep", "BOD=BZV", "Chloride=Chlor", "P-total=Ptot",
                    "N-total=Ntot", "EQRfytoplankton=EKR_fyto", "EQRaquaflora=EKR_flora", "EQRmacroinv=EKR_mafa",
                    "EQRfish=EKR_vis", "no separator on this line"
                });
            File.WriteAllLines(Path.Combine(folder, "Inputdata.csv"), new[]
                {
                    "WB_ID;WB_Naam;KRWtype;Oever;Peil;Onderhoud;Connect;Meander;Stuwen;Schaduw;Scheep;BZV;Chlor;Ptot;Ntot",
                    "1;Sloot;m01a;" + Values,
                    "2;Meer;M20;" + Values,
                    "3;Plas;XX;" + Values,
                    "4;Meer2;M20;2.5;1.8;2;1.5;2;2;1.5;1.2;3;800;;2.5",
                    "5;Beek;R04;" + Values,
                    "6;Brak;M31;" + Values
                });

            Run(folder, "");

            var lines = File.ReadAllLines(Path.Combine(folder, "Outputdata.csv"));
            // Output repeats each input row and appends the four score columns; an unknown water
            // type such as XX leaves all four empty, and m01a and R04 leave the phytoplankton
            // column empty.
            Assert.Equal(new[]
                {
                    "WB_ID;WB_Naam;KRWtype;Oever;Peil;Onderhoud;Connect;Meander;Stuwen;Schaduw;Scheep;BZV;Chlor;Ptot;Ntot;EKR_fyto;EKR_flora;EKR_mafa;EKR_vis",
                    "1;Sloot;m01a;" + Values + ";;0.578212;0.476226;0.745837",
                    "2;Meer;M20;" + Values + ";0.471280;0.362948;0.498657;0.382994",
                    "3;Plas;XX;" + Values + ";;;;",
                    // the empty P-total reads as on a fresh object (clamped to 0.01), not as the previous line's value
                    "4;Meer2;M20;2.5;1.8;2;1.5;2;2;1.5;1.2;3;800;;2.5;0.000000;0.939452;0.590772;0.597464",
                    "5;Beek;R04;" + Values + ";;0.425910;0.328929;0.169000",
                    "6;Brak;M31;" + Values + ";0.773392;0.438593;0.000000;0.442318"
                }, lines);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void VersionArgumentPrintsVersionLines()
        {
            var output = Run(Path.GetTempPath(), "-version");

            // The banner is four lines once trailing whitespace is trimmed.
            Assert.StartsWith("EKRpunn version 3.0.0 (12 feb 2015)", output);
            Assert.Equal(4, output.Trim().Split('\n').Length);
        }
    }
}
