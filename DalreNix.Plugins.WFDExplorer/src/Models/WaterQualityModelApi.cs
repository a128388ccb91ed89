/*
 * Runs an external two-step water quality model and feeds its results into network coverages. The
 * steps share the static WorkingDirectory. PrepareWorkingDirectory creates the folder tree.
 * CreateDalreNixIncludeFiles1D then writes input include files into includes_dalrenix, which must
 * already exist. RunModel1D copies the model program into prog, runs delwaq1.exe and then
 * delwaq2.exe, and reads the binary result map into one float list per substance.
 * AddValuesToCoverages picks each substance's list and stores per-node values plus water-body
 * averages in the matching coverage for the period's start time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ObraZo.Functions;
using ObraZo.Utils.IO;
using ObraZo.Utils.RegularExpressions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public static class WaterQualityModelApi
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (WaterQualityModelApi));
        /// <summary>
        /// All folder paths are built by plain concatenation, so WorkingDirectory must end with a
        /// path separator.
        /// </summary>
        public static string DefaultWorkingDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quarovan", "Test", "WaterQualityModel0D") + Path.DirectorySeparatorChar;
        /// <summary>
        /// Not given a value here. Callers set it, for example to DefaultWorkingDirectory, before
        /// RunModel1D or CreateDalreNixIncludeFiles1D run, because both build their paths from it.
        /// </summary>
        public static string WorkingDirectory;

        public static List<List<float>> RunModel1D()
        {
            //copy to the working directory, the prog folder and the stofbal.inp file
            CopyDelwaq(WorkingDirectory);

            // A wall-clock timestamp, used only to log how long the two model steps took.
            var stopWatch = DateTime.Now;

            //step 1 of the simulation
            if (!RunWaterQualityProcess(Path.Combine(WorkingDirectory, "prog", "delwaq1.exe"), "stofbal.inp -np -krwv", WorkingDirectory) ||
                !RunWaterQualityProcess(Path.Combine(WorkingDirectory, "prog", "delwaq2.exe"), "stofbal.inp -np -krwv", WorkingDirectory))
                return null;

            Log.DebugFormat("WQ calculation took : {0}", DateTime.Now - stopWatch);

            var resultsMapPath = WorkingDirectory + "stofbal_res.map";
            // A missing result map is the only failure checked after both processes have finished.
            if (!File.Exists(resultsMapPath))
            {
                Log.Error("No output file found.");
                return null;
            }
            return ReadMapFile(resultsMapPath);
        }
        public static void AddValuesToCoverages(List<List<float>> resultMatrix, IWFDNetwork network, Period period, IEnumerable<WFDNetworkCoverage> featureCoverages, IEnumerable<ISubstance> substances)
        {
            // Step 4: Adding the results to the coverages
            foreach (var substance in substances)
            {
                // First throws if no coverage has this substance as its variable.
                var coverage = featureCoverages.First(fc => fc.WFDVariable == substance);
                // CalculationId is 1-based while the matrix is 0-based, so a substance with
                // CalculationId 3 reads table index 2.
                var oneSubstanceMap = resultMatrix[substance.CalculationId - 1];

                //placeholder computed value
                var computedValues = network.SourceNodes.ToDictionary(n => n, node => -999.9f);

                foreach (var node in network.SourceNodes)
                {
                    // Node CalculationIds are also 1-based positions within the substance's list.
                    // For example, a node with id 1 takes oneSubstanceMap[0]. Every source node is
                    // overwritten, so the -999.9 placeholder is replaced for all of them.
                    computedValues[node] = oneSubstanceMap[((IWFDNode)node).CalculationId - 1];

                }

                // The stored sequence is the source-node values followed by the averages per water
                // body, computed from those same node values, and widened to double.
                coverage[period.StartTime] = computedValues.Values.Concat(WFDCalculationHelper.GetWaterBodyAverageValues(computedValues, network.WaterBodies)).Select(Convert.ToDouble);
            }
            
        }

        public static List<List<float>> ReadMapFile(string path)
        {
            // Read the stofbal_res.map file for test results
            var map = new BinaryReader(File.Open(path, FileMode.Open));
            // Skips a 160-character header. Then come two counts: the number of tables (one per
            // substance, as AddValuesToCoverages uses it) and the number of values per table.
            map.ReadChars(160);
            var NTables = map.ReadInt32(); //knmrk2
            var NStatistics = map.ReadInt32();

            // Each table has a 20-character name, which is skipped.
            for (var i = 0; i < NTables; i++)
                map.ReadChars(20);

            var matrix = new List<List<float>>(NTables);
            for (var i = 0; i < NTables; i++)
            {
                matrix.Add(new List<float>());
            }
            
            // Any read error, such as hitting the end of a short file, is swallowed. The lists
            // then keep whatever was read up to that point.
            try
            {
                // Only one time value is read, so only the first output time block is loaded.
                var time = map.ReadSingle();

                // Values are stored per entry, with all tables interleaved. With 2 tables and 3
                // entries, the stream a1 b1 a2 b2 a3 b3 gives matrix[0] = [a1, a2, a3] and
                // matrix[1] = [b1, b2, b3].
                for (var s = 0; s < NStatistics; s++)
                {
                    for (var t = 0; t < NTables; t++)
                    {
                        matrix[t].Add(map.ReadSingle());
                    }
                }
            }
            catch (Exception)
            {
            }

            map.Close();

            return matrix;
        }

        public static Process CreateProcess(string exePath, string parameters, string workingDirectory, DataReceivedEventHandler dataReceivedEventHandler)
        {
            var runProcess = new Process
            {
                StartInfo =
                {
                    FileName = exePath,
                    Arguments = parameters,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    WorkingDirectory = workingDirectory
                }
            };

            // Redirecting output requires UseShellExecute to be false. OutputDataReceived only
            // fires once the caller also calls BeginOutputReadLine after Start.
            if (dataReceivedEventHandler != null)
            {
                runProcess.StartInfo.UseShellExecute = false;
                runProcess.StartInfo.RedirectStandardOutput = true;
                runProcess.OutputDataReceived += dataReceivedEventHandler;
            }

            return runProcess;
        }

        /// <summary>
        /// Creates the work directory for the wqMdel simulations. This includes prog, includes_dalrenix, and includes_wabacore folders and clears the contents of
        /// the includes folders, plus optionally the root of the work directory
        /// </summary>
        public static void PrepareWorkingDirectory(string workingDirectory, bool clearRoot, bool includeProgFolder)
        {
            //Create the workingDir if necessary
            var delwaqDirectory = workingDirectory + "prog" + Path.DirectorySeparatorChar;
            var dalreNixDirectory = workingDirectory + "includes_dalrenix" + Path.DirectorySeparatorChar;
            var wabacoreDirectory = workingDirectory + "includes_wabacore" + Path.DirectorySeparatorChar;
            var directoriesToClean = new List<string> { workingDirectory, dalreNixDirectory, wabacoreDirectory };

            // prog is created only on request, and it is never cleared, because it is dropped from
            // the list again before clearing.
            if (includeProgFolder)
            {
                directoriesToClean.Add(delwaqDirectory);
            }

            foreach (var wqDirectory in directoriesToClean)
            {
                FileUtils.CreateDirectoryIfNotExists(wqDirectory, true);
            }
            // The root stays in the list only when clearRoot is true. Otherwise just the two
            // include folders are cleared.
            if (!clearRoot)
            {
                directoriesToClean.Remove(workingDirectory);
                
            }
            //cleanup the directories for intermediate and output files in the working dir
            directoriesToClean.Remove(delwaqDirectory);

            // stofbal.inp is passed along, and CopyDelwaq's comment notes that this file is kept
            // by the clearing.
            FileUtilsExtentions.ClearDirectories(directoriesToClean, "stofbal.inp");
        }

        public static void CopyDelwaq(string workingDirectory)
        {
            // Copies the WaterQualityModel0D folder that sits beside this assembly into prog.
            // stofbal.inp is then moved to the root, where RunModel1D runs the executables with
            // the root as their working directory.
            FileUtils.CopyAll(new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(WaterQualityModelApi).Assembly.Location), "WaterQualityModel0D")),
            new DirectoryInfo(Path.Combine(workingDirectory, "prog")), "");

            // File.Move throws if stofbal.inp already exists in the root (kept by the clearing of
            // the working directory), so it is cleared from there first.
            FileUtils.DeleteIfExists(workingDirectory + "stofbal.inp");
            File.Move(Path.Combine(workingDirectory, "prog", "stofbal.inp"), workingDirectory + "stofbal.inp");
        }

        public static bool RunWaterQualityProcess(string exePath, string parameters, string workingDirectory)
        {
            var runProcess = CreateProcess(exePath, parameters, workingDirectory, null);

            runProcess.Start();

            // The wait is 900000 ms, which is 15 minutes. A process still running then is killed
            // and reported as failed.
            if (!runProcess.WaitForExit(900000))
            {
                //process is hung!
                runProcess.Kill();
                Log.Error("Model process hung.");
                return false;
            }
            return true;
        }

        public static DataReceivedEventHandler UpdateProgress(WaterQualityModel waterQualityModel)
        {
            // Lines that are null or empty are ignored. A line such as "45.3% Completed" sets the
            // period progress to 45.3, while lines without that pattern yield -999 and are
            // skipped.
            return (s, e) =>
                       {
                           if (String.IsNullOrEmpty(e.Data))
                               return;
                           var progress = ParseProgressText(e.Data);

                           if (progress != -999f)
                               waterQualityModel.SetPeriodProgress(progress);
                       };
        }

        public static bool CreateDalreNixIncludeFiles1D(WaterQualityInitializationData inputData)
        {
            // The first seven files must have content, and loads.inc is written directly by the
            // factory. block2b.inc and decay.inc may be empty. Any ArgumentException raised in
            // this block, including from the factory calls, turns into a false return and the
            // model is skipped.
            try
            {
                WriteIncludeFile("initials.inc", WaterQualityModelFileFactory.CreateInitialsFile(inputData.SubstancesToCalculate));
                WaterQualityModelFileFactory.WriteLoadsFile(Path.Combine(WorkingDirectory, "includes_dalrenix", "loads.inc"), inputData.Network, inputData.Period.StartTime.Year, inputData.Period.Number, inputData.Measures, inputData.AreaDivisions, inputData.WaterSubstance, null);
                WriteIncludeFile("nr_seg.inc", WaterQualityModelFileFactory.CreateNrSegFile(inputData.Network));
                WriteIncludeFile("outlocs.inc", WaterQualityModelFileFactory.CreateOutLocsFile(inputData.Network));

                WriteIncludeFile("subdisp.inc", WaterQualityModelFileFactory.CreateSubDispFile(inputData.SubstancesToCalculate));
                WriteIncludeFile("sublist.inc", WaterQualityModelFileFactory.CreateSubListFile(inputData.SubstancesToCalculate, inputData.WaterSubstance));
                WriteIncludeFile("block2a.inc", WaterQualityModelFileFactory.CreateBlock2AFile());

                WriteIncludeFile("block2b.inc", WaterQualityModelFileFactory.CreateBlock2BFile(), false);
                WriteIncludeFile("decay.inc", WaterQualityModelFileFactory.CreateDecayFile(inputData.Network, inputData.Period.StartTime.Year, inputData.Period.Number, inputData.SubstancesToCalculate, inputData.Temperatures, inputData.DecayOverridesFunction), false);
            }
            catch (ArgumentException)
            {
                //If one of the mustContain Data in WriteIncludeFile is false, we skip the model
                return false;
            }
            return true;
        }

        private static void WriteIncludeFile(string fileName, string fileContents, bool mustContainData = true)
        {
            // Null or empty contents both count as empty here.
            if (mustContainData && String.IsNullOrEmpty(fileContents))
                throw new ArgumentException("Input for file is empty but is not allowed to");

            File.WriteAllText(Path.Combine(WorkingDirectory, "includes_dalrenix", fileName), fileContents);
        }

        private static float ParseProgressText(string progressString)
        {
            // The character class allows digits, dots and minus signs, so negative or malformed
            // numbers can also be captured. -999 is passed as the fallback that UpdateProgress
            // tests for.
            var regex = new Regex(string.Format("(?<percentage>{0})% Completed", "[0-9\\.-]+"));
            Match regexMatch = regex.Match(progressString);
            return RegularExpression.ParseSingle(regexMatch, "percentage", -999);
        }
    }
}
