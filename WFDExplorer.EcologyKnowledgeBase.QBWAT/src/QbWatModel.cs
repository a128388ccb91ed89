/*
 * Runs the QBWAT scoring program for a set of samples by driving a DOS executable inside DOSBox
 * and turning its CSV output into metric scores. Run first makes sure the DosBox and QBWat folders
 * under ModelDirectory hold the program files, which PrepareWorkingDirectory unpacks from embedded
 * resources when qbwat.exe is absent. It then writes a one-line batch file and the input CSV built
 * by QbWatInputFileDataBuilder, launches DOSBox with that batch, and waits up to TimeOut. When an
 * output file appears, it is optionally copied to the case folder, parsed by QbWatOutputParser and
 * paired with the input samples. The batch and data file names depend only on the species type, so
 * every run in one model directory reuses the same files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ObraZo.Utils.IO;
using WFDFileLibrary;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    /// <summary>
    /// Holds the run settings. One instance can serve several runs, and each call to Run rewrites
    /// the batch, input and output files in the QBWat folder.
    /// </summary>
    public class QbWatModel
    {
        /// <summary>
        /// Root folder under which the DosBox and QBWat subfolders live. A null or empty value
        /// falls back to the folder of the assembly that contains QbWatModel, so by default the
        /// program files are unpacked next to the library.
        /// </summary>
        public string ModelDirectory
        {
            get
            {
                if (!String.IsNullOrEmpty( modelDirectory ))
                {
                    return modelDirectory;
                }
                return Path.GetDirectoryName( typeof ( QbWatModel ).Assembly.Location );

            }
            set
            {
               // The value is stored as given; no folder is created until PrepareWorkingDirectory
               // runs at the start of Run.
               modelDirectory = value;
            }
        }

        /// <summary>
        /// Upper bound on the wait for DOSBox, passed unchanged to Process.WaitForExit, which
        /// counts milliseconds. Zero, the default for an unset int, waits with no limit. A value of
        /// -1 also waits indefinitely inside WaitForExit, and anything below -1 makes WaitForExit
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public int TimeOut { get; set; }

        /// <summary>
        /// Folder of the case the run is made for; when set, the run's input and output files are
        /// kept there as well.
        /// </summary>
        public string ProjectCaseFolder { get; set; }

        /// <summary>
        /// QBWAT version: 4 scores one sample per station ("s_" name) or water body ("w_" name), 5
        /// one sample per ecotope of a station (see <see cref="QbWatSample"/>).
        /// </summary>
        public int QbwatVersion { get; set; }

        /// <summary>
        /// Returns the parsed score tree with Samples filled in, or null when QBW wrote no output
        /// file. Throws TimeoutException when DOSBox runs past TimeOut. Throws
        /// ArgumentOutOfRangeException for a species type other than Fish or HydroBiologic; that
        /// exception is raised while the batch line is built, after the old output has been deleted
        /// but before the new input is written.
        /// </summary>
        public IQbWatMetricScore Run(IQbwatSampleInput input)
        {
            // Unpacks the emulator and the program only when qbwat.exe is missing, so after the
            // first run this step is a single file check.
            PrepareWorkingDirectory( ModelDirectory );

            // Both names come from the species type alone, so Fish gives oFish.csv and iFish.csv.
            // The same names go into the batch for QBW.EXE, and GetMetricFileName keeps each base
            // name within eight characters.
            string outFileName = GetMetricFileName( input.GetSpeciesType(), "o" );
            string inFileName = GetMetricFileName( input.GetSpeciesType(), "i" );

            // QbwatDirectory already ends in a directory separator, so plain string concatenation
            // yields a full file path.
            string outputPath = QbwatDirectory + outFileName;

            // Deleting the previous output is what gives the File.Exists test below its meaning.
            // Without it, a run in which QBW writes nothing would return the scores of an earlier
            // run for the same species type.
            FileUtils.DeleteIfExists( outputPath );

            // The batch holds a single command line: the program, the bare input and output file
            // names with no folder, fixed switches, and the species-dependent switch set. For
            // HydroBiologic it reads QBW.EXE iHydroBi.csv oHydroBi.csv /Q /F /N /B /C /D. The line
            // is rewritten on every run, so a change of species type between runs is picked up.
            File.WriteAllText( QbwatDirectory + "Run.bat", String.Format( "QBW.EXE {0} {1} /Q /F /N {2} ", inFileName, outFileName, GetExcludeParameters( input.GetSpeciesType() ) ) );

            // The input CSV is written after the batch and before DOSBox starts, so both files are
            // in place when the emulator runs the command.
            File.WriteAllText( QbwatDirectory + inFileName, QbWatInputFileDataBuilder.CreateInputFileData( input ) );

            // DOSBox receives the quoted batch path and the config file from the DosBox folder.
            // The -exit switch makes it close once the batch has finished, and RunProcess blocks
            // until then or until TimeOut expires, in which case it throws and this method does
            // not continue.
            RunProcess( DosboxDirectory + "DOSBox.exe", String.Format( "\"{0}\" -exit -noconsole -conf \"{1}\"", QbwatDirectory + "Run.bat", DosboxDirectory + "dosbox-0.74.config" ), TimeOut );

            // A missing output file means QBW failed or wrote nothing. That case is reported as
            // null rather than as an exception, and nothing is copied to the case folder.
            if (!File.Exists( outputPath ))
            {
                return null;
            }
            // Copying happens only for runs that produced output. The input goes first and the
            // output second, and each replaces any same-named file from an earlier run.
            CopyToProjectCaseFolder( QbwatDirectory + inFileName, outputPath );

            // The samples go with the scores, in the order of the score values.
            var metricScore = (QbWatGroupMetricScore) QbWatOutputParser.Parse( File.ReadAllText( outputPath ), input.GetSpeciesType() );
            // The cast holds because Parse always builds its main metric as a
            // QbWatGroupMetricScore. Parse throws InvalidOperationException if the output has no
            // line starting with the species' metric name, so a malformed output surfaces as an
            // exception, unlike a missing one. Each input sample is wrapped in a new QbWatSample
            // that carries QbwatVersion.
            metricScore.Samples = input.Samples.Select( s => (IQbWatSample) new QbWatSample( s, QbwatVersion ) ).ToList();
            return metricScore;
        }

        /// <summary>
        /// Keeps the input and output files of the run in the case folder, when one is set.
        /// </summary>
        private void CopyToProjectCaseFolder(params string[] files)
        {
            // Without a case folder, the files stay only in the QBWat folder, where the next run
            // for the same species type overwrites them.
            if (String.IsNullOrEmpty( ProjectCaseFolder ))
            {
                return;
            }
            // CreateDirectory does nothing for an existing folder and creates any missing parent
            // folders, so the copy target always exists.
            Directory.CreateDirectory( ProjectCaseFolder );
            foreach (var file in files)
            {
                // Only the file name is kept, so both files land directly in the case folder.
                // Overwrite is on, so repeating a run for the same species type replaces the
                // previous copies instead of throwing.
                File.Copy( file, Path.Combine( ProjectCaseFolder, Path.GetFileName( file ) ), true );
            }
        }

        /// <summary>
        /// Builds the prefix plus the enum member name, cuts it to eight characters, and adds .csv.
        /// For example, "i" with HydroBiologic gives iHydroBiologic, which is cut to iHydroBi,
        /// giving iHydroBi.csv. "o" with Fish gives oFish, which is shorter than eight characters
        /// and stays whole. An undefined enum value has no name, so only the prefix remains.
        /// </summary>
        private static String GetMetricFileName(SpeciesType speciesType, string prefix)
        {
            string metricName = prefix + Enum.GetName( typeof ( SpeciesType ), speciesType );
            // The eight-character base name fits the 8.3 file names of DOS, under which QBW.EXE
            // runs in DOSBox. Math.Min keeps Substring from throwing on names shorter than eight
            // characters.
            metricName = metricName.Substring( 0, Math.Min( metricName.Length, 8 ) );
            return String.Format("{0}.csv", metricName);
        }

        /// <summary>
        /// Path of the DosBox folder with a trailing separator, so callers can append file names
        /// directly. It is recomputed on each access, so changing ModelDirectory between runs
        /// redirects every later path.
        /// </summary>
        private string DosboxDirectory
        {
            get { return Path.Combine( ModelDirectory, "DosBox" ) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Same rule as DosboxDirectory for the QBWat folder, which holds the program, the batch
        /// file and the input and output CSVs.
        /// </summary>
        private string QbwatDirectory
        {
            get { return Path.Combine( ModelDirectory, "QBWat" ) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Maps the species type to the switch set appended to the batch command. Only Fish and
        /// HydroBiologic are supported; any other value throws ArgumentOutOfRangeException, which
        /// stops Run before the input file is written or DOSBox is started.
        /// </summary>
        private static String GetExcludeParameters(SpeciesType speciesType)
        {
            switch (speciesType)
            {
                case SpeciesType.Fish:
                    return "/A /B /C";
                case SpeciesType.HydroBiologic:
                    return "/B /C /D";
                default:
                    throw new ArgumentOutOfRangeException( "speciesType" );
            }
        }

        /// <summary>
        /// Starts the executable without a shell or window and blocks until it exits.
        /// UseShellExecute must be false for CreateNoWindow to take effect.
        /// </summary>
        private static void RunProcess(string exePath, string parameters, int timeOut)
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = exePath,
                    Arguments = parameters,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false
                }
            };

            process.Start();
            // A zero timeout means waiting with no limit, so a hung emulator would block the
            // caller indefinitely.
            if (timeOut == 0)
            {
                process.WaitForExit();
                return;
            } 

            // WaitForExit returns false when the limit passes before the process ends. The process
            // is then killed so the emulator does not stay behind, and a TimeoutException ends the
            // run before Run reaches its output check.
            if (!process.WaitForExit(timeOut))
            {
                process.Kill();
                // Kill does not wait for the process to finish terminating; the short pause gives
                // it a moment to end before control returns to the caller.
                Thread.Sleep( 200 );
                throw new TimeoutException(String.Format("The model has run for {0} seconds without response", timeOut));
            }
        }

        /// <summary>
        /// Unpacks DOSBox, and the QBWat program with its data files, from the assembly's resources
        /// into DosBox and QBWat subfolders of the given directory. It is public and static, so it
        /// can be called ahead of a run with the directory that Run later reaches through
        /// ModelDirectory.
        /// </summary>
        public static void PrepareWorkingDirectory(string workingDirectory)
        {
            //Dosbox directory
            string dosBoxDirectory = Path.Combine( workingDirectory, "DosBox" ) + Path.DirectorySeparatorChar;
            //QBWat directory
            string qbWatDirectory = Path.Combine( workingDirectory, "QBWat" ) + Path.DirectorySeparatorChar;

            // The presence of qbwat.exe stands for a complete installation. When the file exists,
            // the method returns at once without checking or rewriting any other file.
            if (File.Exists( qbWatDirectory + "qbwat.exe" ))
                return;

            // CreateDirectory also creates missing parent folders and does nothing for existing
            // ones, so these calls work whether or not the working directory exists yet.
            Directory.CreateDirectory( workingDirectory );
            Directory.CreateDirectory( dosBoxDirectory );
            Directory.CreateDirectory( qbWatDirectory );

            //DosBox
            var dosboxDictionary = new[]
                                       {
                                           new {name = "DOSBox.exe", resource = DosBox.DOSBox_exe},
                                           new {name = "SDL.dll", resource = DosBox.SDL_dll},
                                           new {name = "SDL_net.dll", resource = DosBox.SDL_net_dll},
                                           new {
                                               name = "dosbox-0.74.config",
                                               resource = DosBox.dosbox_0_74
                                           },
                                       };

            // Each DOSBox file is written from its resource bytes under the name given, replacing
            // any existing file of that name; Run later starts DOSBox.exe with the config file
            // from this folder.
            foreach (var fileResourcePair in dosboxDictionary)
            {
                File.WriteAllBytes( dosBoxDirectory + fileResourcePair.name, fileResourcePair.resource );
            }

            //Qbwat icons
            var qbwatIconDictionary = new[]
                                          {
                                              new {name = "qbw.ico", icon = QBWat.qbw_ico},
                                              new {name = "qbwat.ico", icon = QBWat.qbwat_ico},
                                          };
            // The icons are resource objects rather than byte arrays, so each one is written
            // through its own Save method into a file stream opened with FileMode.Create, which
            // truncates an existing file. The stream is closed after saving.
            foreach (var pair in qbwatIconDictionary)
            {
                var file = new FileStream( qbWatDirectory + pair.name, FileMode.Create );
                pair.icon.Save( file );
                file.Close();
            }
                
            //Qbwat reg file
            File.WriteAllText(qbWatDirectory + "qbwat.reg", QBWat.qbwat_reg);

            // Each entry becomes one file in the QBWat folder under the name given. The list
            // includes QBW.EXE, which the batch written by Run calls, and qbwat.exe, whose
            // presence makes later calls to this method return early.
            var qbwatRegistrations = new[]
                                         {
                                             new {name = "AANTAL-K.SCH", resource = QBWat.AANTAL_K_SCH},
                                             new {name = "IPSS.SCH", resource = QBWat.IPSS_SCH},
                                             new {
                                                 name = "PISCES.DTC",
                                                 resource = QBWat.PISCES_DTC
                                             },
                                             new {
                                                 name = "PISCES.IXC",
                                                 resource = QBWat.PISCES_IXC
                                             },
                                             new {name = "QBW.EXE", resource = QBWat.QBW_EXE},
                                             new {name = "qbw.opm", resource = QBWat.qbw_opm},
                                             new {name = "QBW.OVR", resource = QBWat.QBW_OVR},
                                             new {
                                                 name = "QBW_DATA.DTA",
                                                 resource = QBWat.QBW_DATA_DTA
                                             },
                                             new {
                                                 name = "QBW_DATA.DTB",
                                                 resource = QBWat.QBW_DATA_DTB
                                             },
                                             new {
                                                 name = "QBW_DATA.DTX",
                                                 resource = QBWat.QBW_DATA_DTX
                                             },
                                             new {
                                                 name = "QBW_DATA.DTY",
                                                 resource = QBWat.QBW_DATA_DTY
                                             },
                                             new {
                                                 name = "QBW_DATA.IXA",
                                                 resource = QBWat.QBW_DATA_IXA
                                             },
                                             new {
                                                 name = "QBW_DATA.IXB",
                                                 resource = QBWat.QBW_DATA_IXB
                                             },
                                             new {
                                                 name = "QBW_DATA.IXX",
                                                 resource = QBWat.QBW_DATA_IXX
                                             },
                                             new {
                                                 name = "QBW_DATA.IXY",
                                                 resource = QBWat.QBW_DATA_IXY
                                             },
                                             new {
                                                 name = "QBW_DATA.OPS",
                                                 resource = QBWat.QBW_DATA_OPS
                                             },
                                             new {
                                                 name = "QBW_DATB.DTA",
                                                 resource = QBWat.QBW_DATB_DTA
                                             },
                                             new {
                                                 name = "QBW_DATB.DTB",
                                                 resource = QBWat.QBW_DATB_DTB
                                             },
                                             new {
                                                 name = "QBW_DATB.DTX",
                                                 resource = QBWat.QBW_DATB_DTX
                                             },
                                             new {
                                                 name = "QBW_DATB.DTY",
                                                 resource = QBWat.QBW_DATB_DTY
                                             },
                                             new {
                                                 name = "QBW_DATB.IXA",
                                                 resource = QBWat.QBW_DATB_IXA
                                             },
                                             new {
                                                 name = "QBW_DATB.IXB",
                                                 resource = QBWat.QBW_DATB_IXB
                                             },
                                             new {
                                                 name = "QBW_DATB.IXX",
                                                 resource = QBWat.QBW_DATB_IXX
                                             },
                                             new {
                                                 name = "QBW_DATB.IXY",
                                                 resource = QBWat.QBW_DATB_IXY
                                             },
                                             new {
                                                 name = "QBW_DATB.OPS",
                                                 resource = QBWat.QBW_DATB_OPS
                                             },
                                             new {
                                                 name = "QBW_DATC.DTA",
                                                 resource = QBWat.QBW_DATC_DTA
                                             },
                                             new {
                                                 name = "QBW_DATC.DTB",
                                                 resource = QBWat.QBW_DATC_DTB
                                             },
                                             new {
                                                 name = "QBW_DATC.DTC",
                                                 resource = QBWat.QBW_DATC_DTC
                                             },
                                             new {
                                                 name = "QBW_DATC.DTX",
                                                 resource = QBWat.QBW_DATC_DTX
                                             },
                                             new {
                                                 name = "QBW_DATC.DTY",
                                                 resource = QBWat.QBW_DATC_DTY
                                             },
                                             new {
                                                 name = "QBW_DATC.IXA",
                                                 resource = QBWat.QBW_DATC_IXA
                                             },
                                             new {
                                                 name = "QBW_DATC.IXB",
                                                 resource = QBWat.QBW_DATC_IXB
                                             },
                                             new {
                                                 name = "QBW_DATC.IXC",
                                                 resource = QBWat.QBW_DATC_IXC
                                             },
                                             new {
                                                 name = "QBW_DATC.IXX",
                                                 resource = QBWat.QBW_DATC_IXX
                                             },
                                             new {
                                                 name = "QBW_DATC.IXY",
                                                 resource = QBWat.QBW_DATC_IXY
                                             },
                                             new {
                                                 name = "QBW_DATC.OPS",
                                                 resource = QBWat.QBW_DATC_OPS
                                             },
                                             new {
                                                 name = "QBW_DATD.DIY",
                                                 resource = QBWat.QBW_DATD_DIY
                                             },
                                             new {
                                                 name = "QBW_DATD.DTA",
                                                 resource = QBWat.QBW_DATD_DTA
                                             },
                                             new {
                                                 name = "QBW_DATD.DTB",
                                                 resource = QBWat.QBW_DATD_DTB
                                             },
                                             new {
                                                 name = "QBW_DATD.DTX",
                                                 resource = QBWat.QBW_DATD_DTX
                                             },
                                             new {
                                                 name = "QBW_DATD.DTY",
                                                 resource = QBWat.QBW_DATD_DTY
                                             },
                                             new {
                                                 name = "QBW_DATD.IXA",
                                                 resource = QBWat.QBW_DATD_IXA
                                             },
                                             new {
                                                 name = "QBW_DATD.IXB",
                                                 resource = QBWat.QBW_DATD_IXB
                                             },
                                             new {
                                                 name = "QBW_DATD.IXX",
                                                 resource = QBWat.QBW_DATD_IXX
                                             },
                                             new {
                                                 name = "QBW_DATD.IXY",
                                                 resource = QBWat.QBW_DATD_IXY
                                             },
                                             new {
                                                 name = "QBW_DATD.OPS",
                                                 resource = QBWat.QBW_DATD_OPS
                                             },
                                             new {
                                                 name = "QBW_DATV.DIY",
                                                 resource = QBWat.QBW_DATV_DIY
                                             },
                                             new {
                                                 name = "QBW_DATV.DTA",
                                                 resource = QBWat.QBW_DATV_DTA
                                             },
                                             new {
                                                 name = "QBW_DATV.DTB",
                                                 resource = QBWat.QBW_DATV_DTB
                                             },
                                             new {
                                                 name = "QBW_DATV.DTX",
                                                 resource = QBWat.QBW_DATV_DTX
                                             },
                                             new {
                                                 name = "QBW_DATV.DTY",
                                                 resource = QBWat.QBW_DATV_DTY
                                             },
                                             new {
                                                 name = "QBW_DATV.IXA",
                                                 resource = QBWat.QBW_DATV_IXA
                                             },
                                             new {
                                                 name = "QBW_DATV.IXB",
                                                 resource = QBWat.QBW_DATV_IXB
                                             },
                                             new {
                                                 name = "QBW_DATV.IXX",
                                                 resource = QBWat.QBW_DATV_IXX
                                             },
                                             new {
                                                 name = "QBW_DATV.IXY",
                                                 resource = QBWat.QBW_DATV_IXY
                                             },
                                             new {
                                                 name = "QBW_DATV.OPS",
                                                 resource = QBWat.QBW_DATV_OPS
                                             },
                                             new {
                                                 name = "QBW_INDC.SCH",
                                                 resource = QBWat.QBW_INDC_SCH
                                             },
                                             new {
                                                 name = "QBW_INDW.SCH",
                                                 resource = QBWat.QBW_INDW_SCH
                                             },
                                             new {
                                                 name = "QBW_VISS.SCH",
                                                 resource = QBWat.QBW_VISS_SCH
                                             },
                                             new {
                                                 name = "QBW_WRD.SCH",
                                                 resource = QBWat.QBW_WRD_SCH
                                             },
                                             new {
                                                 name = "QBW_WRDE.SCH",
                                                 resource = QBWat.QBW_WRDE_SCH
                                             },
                                             new {name = "qbwat.exe", resource = QBWat.qbwat_exe},
                                             new {
                                                 name = "TCNDIA03.DTC",
                                                 resource = QBWat.TCNDIA03_DTC
                                             },
                                             new {
                                                 name = "TCNDIA03.IXC",
                                                 resource = QBWat.TCNDIA03_IXC
                                             },
                                             new {
                                                 name = "TCNMIN03.DTC",
                                                 resource = QBWat.TCNMIN03_DTC
                                             },
                                             new {
                                                 name = "TCNMIN03.IXC",
                                                 resource = QBWat.TCNMIN03_IXC
                                             },
                                             new {
                                                 name = "Tvflora.dtc",
                                                 resource = QBWat.Tvflora_dtc
                                             },
                                             new {
                                                 name = "TVFLORA.IXC",
                                                 resource = QBWat.TVFLORA_IXC
                                             },
                                             new {
                                                 name = "TVW_NLD.DTC",
                                                 resource = QBWat.TVW_NLD_DTC
                                             },
                                             new {
                                                 name = "TVW_NLD.IXC",
                                                 resource = QBWat.TVW_NLD_IXC
                                             },
                                             new {
                                                 name = "TWN4_DIA.DTC",
                                                 resource = QBWat.TWN4_DIA_DTC
                                             },
                                             new {
                                                 name = "TWN4_DIA.IXC",
                                                 resource = QBWat.TWN4_DIA_IXC
                                             },
                                             new {
                                                 name = "TWN4_FPL.DTC",
                                                 resource = QBWat.TWN4_FPL_DTC
                                             },
                                             new {
                                                 name = "TWN4_FPL.IXC",
                                                 resource = QBWat.TWN4_FPL_IXC
                                             },
                                             new {
                                                 name = "TWN4_MEV.DTC",
                                                 resource = QBWat.TWN4_MEV_DTC
                                             },
                                             new {
                                                 name = "TWN4_MEV.IXC",
                                                 resource = QBWat.TWN4_MEV_IXC
                                             },
                                             new {
                                                 name = "TWN4_MFY.DTC",
                                                 resource = QBWat.TWN4_MFY_DTC
                                             },
                                             new {
                                                 name = "TWN4_MFY.IXC",
                                                 resource = QBWat.TWN4_MFY_IXC
                                             },
                                             new {
                                                 name = "TWN4_VIS.DTC",
                                                 resource = QBWat.TWN4_VIS_DTC
                                             },
                                             new {
                                                 name = "TWN4_VIS.IXC",
                                                 resource = QBWat.TWN4_VIS_IXC
                                             },
                                             new {
                                                 name = "TWN4_VSL.DTC",
                                                 resource = QBWat.TWN4_VSL_DTC
                                             },
                                             new {
                                                 name = "TWN4_VSL.IXC",
                                                 resource = QBWat.TWN4_VSL_IXC
                                             },
                                             new {
                                                 name = "TWN4XMEV.DTC",
                                                 resource = QBWat.TWN4XMEV_DTC
                                             },
                                             new {
                                                 name = "TWN4XMEV.IXC",
                                                 resource = QBWat.TWN4XMEV_IXC
                                             },
                                             new {
                                                 name = "Twndiat.dtc",
                                                 resource = QBWat.Twndiat_dtc
                                             },
                                             new {
                                                 name = "TWNDIAT.IXC",
                                                 resource = QBWat.TWNDIAT_IXC
                                             },
                                             new {
                                                 name = "TWNPHYT.DTC",
                                                 resource = QBWat.TWNPHYT_DTC
                                             },
                                             new {
                                                 name = "TWNPHYT.IXC",
                                                 resource = QBWat.TWNPHYT_IXC
                                             },
                                             new {
                                                 name = "VISSEN.DTC",
                                                 resource = QBWat.VISSEN_DTC
                                             },
                                             new {name = "VISSEN.IXC", resource = QBWat.VISSEN_IXC},
                                         };

            foreach (var pair in qbwatRegistrations)
            {
                // WriteAllBytes creates each file or replaces an existing one of the same name, in
                // list order.
                File.WriteAllBytes( qbWatDirectory + pair.name, pair.resource );
            }
        }

        /// <summary>
        /// Backing field of ModelDirectory. It stays null until it is set, and while null or empty
        /// the getter falls back to the assembly folder.
        /// </summary>
        private string modelDirectory;
    }
}
