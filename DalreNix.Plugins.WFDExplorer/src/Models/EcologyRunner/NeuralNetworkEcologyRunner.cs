/*
 * Runs the neural-network ecology program as the external calculation step of the CSV-based
 * runner. PrepareEcologyRunner copies a versioned folder of program files from beside the assembly
 * into the work directory. Calculate then removes any old output and starts EEE{version}.exe
 * hidden, with the work directory as its working directory. It waits for the program to exit, or
 * kills it and throws once the timeout runs out. The base class calls PrepareEcologyRunner before
 * it writes Inputdata.csv and calls Calculate after, so the program finds its input beside it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using ObraZo.Utils.IO;

namespace DalreNix.Plugins.WFDExplorer.Models.EcologyRunner
{
    public class NeuralNetworkEcologyRunner : StandardizedCsvFileEcologyRunner
    {
        #region Settings

        /// <summary>
        /// Timeout in milliseconds, passed to WaitForExit; 0 means wait with no limit.
        /// </summary>
        private int timeout;
        public int TimeOut
        {
            get { return timeout; }
            // Negative values are clamped, so -5 becomes 0, which means wait forever.
            set { timeout = (value < 0) ? 0 : value; }
        }

        private int version;
        public int Version
        {
            private get { return version; }
            set
            {
                // Only 3 and 4 are accepted, and any other value such as 5 falls back to 3; the
                // version picks both the source folder EEE3 or EEE4 and the executable name.
                version = value;
                if (version != 3 && version != 4)
                {
                    version = 3;
                }
            }
        }
        #endregion // Settings

        public NeuralNetworkEcologyRunner() 
        { 
            // The field is set directly, so the default is 3 without going through the setter.
            version = 3; 
        }

        protected override void PrepareEcologyRunner()
        {
            // Folder is Ecology/EEE{version} under the directory of the assembly holding this
            // type; for example, version 4 gives <assemblyDir>\Ecology\EEE4.
            DirectoryInfo sourceFolder = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Ecology", "EEE" + version));
            DirectoryInfo destinationFolder = new DirectoryInfo(WorkDirectory);
            FileUtils.CopyAll(sourceFolder, destinationFolder, @"");
        }

        protected override void Calculate()
        {
            // Removing the previous output means the base class's header check only ever reads
            // what this run wrote; if the program writes nothing, opening the file there throws.
            string outputFileName = Path.Combine(WorkDirectory, "Outputdata.csv");
            if (File.Exists(outputFileName))
            {
                File.Delete(outputFileName);
            }

            // Output and error are redirected and read asynchronously, so the program cannot
            // block on a full pipe.
            Process process = new Process
                {
                    StartInfo =
                        {
                            FileName = Path.Combine(WorkDirectory, @"EEE" + version + ".exe"),
                            CreateNoWindow = true,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            WorkingDirectory = WorkDirectory,
                            UseShellExecute = false,
                            RedirectStandardError = true,
                            RedirectStandardOutput = true
                        },
                };
            // Asynchronous reading can only begin after Start; no handlers are attached, so the
            // lines are read and discarded.
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // A timeout of 0 waits without limit.
            if (TimeOut == 0)
            {
                process.WaitForExit();
            }
            else
            {
                // WaitForExit(int) returns false when the time ran out before the process exited.
                if (!process.WaitForExit(TimeOut))
                {
                    process.Kill();
                    // Pauses briefly after Kill before the exception is raised; the exception
                    // leaves CalculateAndAddEcologyScores, so no output is checked or parsed.
                    Thread.Sleep(200);
                    throw new TimeoutException(string.Format("The Neural Network ecology module ran for {0} milliseconds without responding.\nMight be because MCR 7.14 is not installed.", TimeOut));
                }
            }
        }
    }
}
