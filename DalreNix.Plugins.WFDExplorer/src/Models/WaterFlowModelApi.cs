using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ObraZo.Utils.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
namespace DalreNix.Plugins.WFDExplorer.Models
{
    using DalreNix.Plugins.WFDExplorer.DataObjects.Models;

    public static class WaterFlowModelApi
    {
        #region Private Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(WaterFlowModelApi));
        private static readonly IEnumerable<string> OutputFileNames = new[]
            {
                "wabacore.bnd", "wabacore.exc", "wabacore.noq", "wabacore.par", "wabacore.vol",
                "wabacore.stp", "wabacore.loa", "wabacore.lob", "wabacore.lod"
            };
        #endregion

        #region Public Fields
        /// <summary>
        /// WorkingDirectory is used by plain string concatenation, so it must end with a path
        /// separator, as this default does.
        /// </summary>
        public static string DefaultWorkingDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Deltares", "Test", "WaterFlowModel0D") + Path.DirectorySeparatorChar;
        public static string WorkingDirectory;
        #endregion

        #region Methods (5) 

        // Public Methods (5) 

        public static void FillFeatureCoverage(IWFDNetwork network, IEnumerable<string> lines, WaterFlowCoverage waterFlowCoverage, Period timeStep)
        {
            DateTime tFlts = DateTime.Now;

            // Create a dictionary for better performance later on (we'll only have to look brances up once)
            var branchDictionary = network.WFDLinks.GroupBy(l => l.Name.ToLower()).ToDictionary(g => g.Key, g => g.First());

            CultureInfo cultureInfoEn = new CultureInfo("en-US", false);

            // Initialize waterflow values at zero
            var waterflows = network.WFDLinks.ToDictionary(l => l, l => (float)0);

            // Put all output from memory in waterFlowDic
            bool isFirst = true;
            foreach (string line in lines)
            {
                // The first line holds only column headers.
                if (isFirst)
                {
                    isFirst = false; // Skip first line (columns header only)
                    continue;
                }

                string trimmedline = line.TrimStart(' ');
                // Each record holds a quoted link name followed by space-separated fields;
                // splitting on the quote gives the name first and the rest second.
                string[] splits = trimmedline.Split(new string[] { "'" }, StringSplitOptions.RemoveEmptyEntries);

                string branchname = splits[0];
                string[] splits2 = splits[1].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                // Get branch from dictionary
                IWFDLink branch;
                // Lookup is case-insensitive because keys were lowercased; records naming an
                // unknown link are silently skipped.
                branchDictionary.TryGetValue(branchname.ToLower(), out branch);

                if (branch != null)
                {
                    // Several records may name the same link; their contributions accumulate in
                    // this dictionary instead of overwriting each other.
                    float prevWaterFlow = waterflows.Keys.Contains(branch) ? waterflows[branch] : 0;
                    // The third field is the flow and is parsed with en-US number formatting, so a
                    // decimal point is expected whatever the machine culture is.
                    float currentWaterFlow = float.Parse(splits2[2], cultureInfoEn.NumberFormat);
                    int nodeCalculationId = Convert.ToInt32(splits2[0]);
                    WFDNode sourceNode = (WFDNode) branch.Source;
                    // Flows are signed by direction: a record whose node id equals the link's
                    // source node CalculationId adds to the link's total, any other id subtracts,
                    // so records for both ends net out.
                    waterflows[branch] = nodeCalculationId == sourceNode.CalculationId
                        ? prevWaterFlow + currentWaterFlow
                        : prevWaterFlow - currentWaterFlow;
                }
            }

            if (waterflows.Keys.Count > 0)
            {
                // In the FeatureCoverage the Feature corresponds to the WFDlink object
                // The ValueLabels correspond to the waterFlow Output values.
                waterFlowCoverage[timeStep.StartTime] = waterflows.Values.Select(Convert.ToDouble);
            }

            DateTime tFltd = DateTime.Now;
            TimeSpan tFltr = tFltd - tFlts;
            Log.DebugFormat("Time needed for update of spatial data = {0}", tFltr);
        }

        /// <summary>
        /// Rename and check the existance of the output files present in the WaterFlowModelDirectory
        /// </summary>
        /// <param name="timestep">A time step object which has the Number property of type integer</param>
        /// <returns>A dictionary of relative paths to the waterFlowModel output files</returns>
        public static IDictionary<string, string> GetWaterQualityInputFileData(Period timestep)
        {
            // For each waterFlowModelFile present in the WaterFlowModelDirectory
            // Rename the file will the appendix of the current timestep 
            // and determine whether they exist.
            return OutputFileNames.ToDictionary(of => of,
                                                of =>
                                                    {
                                                        var origFullname = WorkingDirectory + of;
                                                        // Each output file gets the period number appended,
                                                        // e.g. "wabacore.vol" becomes "wabacore.vol.3" for
                                                        // period 3, so the next run cannot overwrite it.
                                                        var newFullname = origFullname + "." + timestep.Number;
                                                        if (File.Exists(origFullname))
                                                        {
                                                            FileUtils.DeleteIfExists(newFullname);
                                                            File.Move(origFullname, newFullname);
                                                        }

                                                        // Files that exist under neither name map to null,
                                                        // so every entry in OutputFileNames is always
                                                        // present as a key.
                                                        return File.Exists(newFullname) ? newFullname : null;
                                                    });
        }

        /// <summary>
        /// Returns the path of the results file, or null after any failure, which has already been
        /// logged.
        /// </summary>
        public static string RunModel(IWFDNetwork network, Period period, ISubstance waterSubstance)
        {
            string waterFlowModelPath = WorkingDirectory + "wabacore.exe";
            string segmentFileName = WorkingDirectory + "segmentFile.txt"; //comes from the network
            string linkFileName = WorkingDirectory + "linkFile.txt";
            string outputFileName = WorkingDirectory + "wbout.txt"; //used for the results

            // The bundled program files are copied into the working directory before every run so
            // the executable and its support files sit beside the inputs.
            FileUtils.CopyAll(new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(WaterFlowModelApi).Assembly.Location), "WaterFlowModel0D")), new DirectoryInfo(WorkingDirectory), "");
            if (!WriteInputFiles(network, period.StartTime.Year, period.Number, segmentFileName, linkFileName, waterSubstance))
            {
                return null; // Log.Error has already been called by WriteInputFiles()
            }

            //file paths inserted between quotes so that white spaces are interpreted correctly
            string arguments = string.Format(" {0} {1} {2} {3}", '"' + segmentFileName + '"', 
                                                                 '"' + linkFileName + '"',
                                                                 '"' + outputFileName + '"',
                                                                 "dumpseghyd");

            if (!RunWaterFlowProcess(waterFlowModelPath, arguments))
            {
                return null; // Log.Error has already been called by RunWaterFlowProcess()
            }

            if (!ModelErrorFileContainsErrors(network))
            {
                return null;
            }

            if (!File.Exists(outputFileName))
            {
                Log.Error("No output file found.");
                return null;
            }

            // Temp output
            string origFile;

            // Copies are kept per year and period so that earlier runs' results survive later runs
            // in the same directory.
            origFile = WorkingDirectory + "Temp" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(origFile);
            origFile = origFile + @"wbout_" + period.StartTime.Year + "_" + period.Number + ".txt"; 
            File.Copy(outputFileName, origFile, true);
            
            origFile = WorkingDirectory + "Temp" + Path.DirectorySeparatorChar + @"seghyd_" + period.StartTime.Year + "_" + period.Number + ".his"; 
            File.Copy(WorkingDirectory + @"seghyd.his", origFile, true);
            //Temp output
            return outputFileName;
        }

        public static void UpdateDirectory()
        {
            UpdateDirectory(WorkingDirectory);
        }

        public static void UpdateDirectory(string directory)
        {
            FileUtils.CreateDirectoryIfNotExists(directory, true);
        }

        #endregion Methods 

        #region Methods (3) 

        // Private Methods (3) 

        private static bool ModelErrorFileContainsErrors(IWFDNetwork network)
        {
            if (!File.Exists(WorkingDirectory + "wabacore.sta"))
            {
                return true;
            }

            List<String> statusFileLines = new List<string>();
            try
            {
                using (Stream inp = new FileStream(WorkingDirectory + "wabacore.sta", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader input = new StreamReader(inp))
                {
                    while (!input.EndOfStream)
                    {
                        statusFileLines.Add(input.ReadLine());
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(string.Format("An error has occurred while attempting to read file {0}: {1}", 
                    WorkingDirectory + "wabacore.sta",
                    e.Message));
                // A read failure is logged but still lets the run continue.
                return true;
            }

            // The second status line holds the end state; anything other than "Normal end" counts
            // as a failure, and so does a file cut short before it.
            if (statusFileLines.Count < 2)
            {
                Log.Error(string.Format("The status file {0} has no end state", WorkingDirectory + "wabacore.sta"));
                return false;
            }
            if (statusFileLines[1] != "Normal end")
            {
                // When the message mentions a node, the first line is read as that node's
                // CalculationId so the error can name the node; if parsing or lookup fails, the
                // raw message is logged instead.
                if (statusFileLines[1].IndexOf("node", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    try
                    {
                        // Assume the not understood errors coming from WABA are due to node errors
                        int nodeCalculationId = Convert.ToInt32(statusFileLines[0]);
                        string nodeName = network.WFDNodes.First(n => n.CalculationId == nodeCalculationId).Name;
                        Log.Error(string.Format(Resources.WaterFlowModelApi_ModelErrorFileContainsErrors_Node_with_id__0__causes_an_error + statusFileLines[1].ToLower(), nodeName));
                        return false;
                    }
                    catch (Exception)
                    {
                        // Give up...
                    }
                }
                Log.Error(statusFileLines[1]);
                return false;
            }
            return true;
        }

        private static bool RunWaterFlowProcess(string exePath, string arguments)
        {
            Process proc = new Process { StartInfo = { FileName = exePath, Arguments = arguments, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden } };

            DateTime startTime = DateTime.Now;
            proc.Start();
            // The program is given 300000 ms (five minutes) and is killed if it has not exited;
            // its exit code is not checked here, errors come from the status file.
            if (proc.WaitForExit(300000) == false)
            {
                proc.Kill();
                Log.Error("Model process hung");
                return false;
            }
            Log.DebugFormat("Flow calculation took : {0}", DateTime.Now - startTime);
            return true;
        }

        /// <summary>
        /// Write input files for the WaterFlowModel and write them to the standard location
        /// </summary>
        /// <param name="network">The WaterFlowModel network for which to create the files</param>
        /// <param name="segmentFileName">the location and name of the output segment file</param>
        /// <param name="linkFileName">the location and name of the output link file</param>
        private static bool WriteInputFiles(IWFDNetwork network, int year, int period, string segmentFileName, string linkFileName, ISubstance waterSubstance)
        {
            string segmentFile = WaterFlowModelFileFactory.CreateSegmentFile(network, year, period);
            if (String.IsNullOrEmpty(segmentFile))
            {
                Log.Error("Couldn't make segment file");
                return false;
            }
            string linkFile = WaterFlowModelFileFactory.CreateLinkFile(network, year, period, waterSubstance);
            if (String.IsNullOrEmpty(linkFile))
            {
                Log.Error("Couldn't make link file");
                return false;
            }

            try
            {
                // Write data to disk
                TextFileWriter.Write(segmentFileName, segmentFile);
                TextFileWriter.Write(linkFileName, linkFile);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                return false;
            }
            return true;
        }

        #endregion Methods 
    }
}
