/*
 * Runs the PUNN ecology program as the external calculation step of the CSV-based runner.
 * PrepareEcologyRunner copies the Ecology/PUNN{version} folder from beside the assembly into the
 * work directory. Calculate deletes the old Outputdata.csv, starts EKRpunn{version}.exe hidden in
 * that directory, and waits for it to exit, optionally with a timeout after which the process is
 * killed and a TimeoutException is thrown. The base class calls these two steps around writing
 * Inputdata.csv.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using ObraZo.Utils.IO;

namespace DalreNix.Plugins.WFDExplorer.Models.EcologyRunner
{
    public class PunEcologyRunner : StandardizedCsvFileEcologyRunner
    {
        #region Settings

        /// <summary>
        /// Milliseconds to wait for the program; 0 means no limit.
        /// </summary>
        private int timeout;
        
        public int TimeOut
        {
            private get { return timeout; }
            // Negative input is stored as 0, which turns the limit off.
            set { timeout = (value < 0) ? 0 : value; }
        }

        /// <summary>
        /// Selects both the PUNN{version} source folder and the EKRpunn{version}.exe executable.
        /// </summary>
        private int version;
        
        public int Version
        {
            private get { return version; }
            set
            {
                version = value;
                // Only versions 1 and 3 are kept; any other value, for example 2, becomes 1.
                if (version != 1 && version != 3)
                {
                    version = 1;
                }
            }
        }

        #endregion // Settings

        public PunEcologyRunner() 
        { 
            // Default version 1, assigned to the field without the setter.
            version = 1; 
        }

        protected override void PrepareEcologyRunner()
        {
            DirectoryInfo sourceFolder = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Ecology", "PUNN" + version));
            DirectoryInfo destinationFolder = new DirectoryInfo(WorkDirectory);

            // Copies the program files into the work directory, which the base class has already
            // created.
            FileUtils.CopyAll(sourceFolder, destinationFolder, @"");
        }

        protected override void Calculate()
        {
            string outputFileName = Path.Combine(WorkDirectory, "Outputdata.csv");

            // Deleting stale output keeps a run that writes no file from having an earlier result
            // parsed; the base check then fails to open the missing file.
            if (File.Exists(outputFileName))
            {
                File.Delete(outputFileName);
            }

            // For version 3 this gives EKRpunn3.exe, which must be among the files copied from
            // PUNN3.
            string executable = "EKRpunn" + version + ".exe";
            
            // Output and error are redirected and read asynchronously, so the program cannot
            // block on a full pipe.
            Process process = new Process
                {
                    StartInfo =
                        {
                            FileName = Path.Combine(WorkDirectory, executable),
                            CreateNoWindow = true,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            WorkingDirectory = WorkDirectory,
                            UseShellExecute = false,
                            RedirectStandardError = true,
                            RedirectStandardOutput = true
                        },
                };
            // Reading of redirected output must start after Start; with no handlers attached, the
            // lines are drained and dropped.
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            if (TimeOut == 0)
            {
                process.WaitForExit();                
            }
            else
            {
                // False means the timeout passed with the process still running.
                if (!process.WaitForExit(TimeOut))
                {
                    process.Kill();
                    // Short pause after Kill; the exception then ends the whole scoring run before
                    // any output is read.
                    Thread.Sleep(200);
                    throw new TimeoutException(string.Format("The PUNN ecology module ran for {0} milliseconds without responding.", TimeOut));
                }
            }
        }
    }
}
