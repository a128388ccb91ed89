/*
 * Writes a WFD network to CSV files in a configured folder, one file for each export flag that is
 * set. Configure must be called before Export, because it stores the flags, target folder and
 * overwrite choice that Export and WriteExportFile read. For each set flag, Export picks a
 * collection from the network and a writer delegate and passes them to WriteExportFile.
 * WriteExportFile builds the file path, skips files it may not overwrite, times the write and logs
 * the outcome. A failed file does not stop the others, and Export reports success only when no
 * file failed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraZo.Shell.Core;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Exporters
{
    public class WFDNetworkFileExporter : IFileExporter
    {
        #region Fields

        /// <summary>
        /// One logger shared by every instance, used by WriteExportFile for its skip, success and
        /// error messages.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDNetworkFileExporter));
        /// <summary>
        /// Bit flags in which each set bit selects one CSV file; the value stays zero until
        /// Configure runs.
        /// </summary>
        private WFDExportFlag exportFlags;
        private string folderToExportTo;
        private bool replaceIfExist;

        #endregion

        #region IFileExporter Members

        public string Name
        {
            get
            {
                return "WFD network exporter";
            }
        }

        public string Category
        {
            get
            {
                return "General";
            }
        }

        public string FileFilter
        {
            get
            {
                return "Network files (*.csv)|*.csv";
            }
        }

        public Bitmap Icon { get; private set; }

        /// <summary>
        /// Accepts any item; Export itself rejects anything that is not an IWFDNetwork.
        /// </summary>
        public bool CanExportFor(object item)
        {
            return true;
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(IWFDNetwork);
        }

        /// <summary>
        /// Returns false at once for a non-network item or a missing folder; otherwise the result
        /// says whether every selected file was written.
        /// </summary>
        public bool Export(object item, string path)
        {
            var network = item as IWFDNetwork;

            // Before Configure the folder is null, and Directory.Exists returns false for null, so
            // Export fails without writing anything.
            if (network == null || !System.IO.Directory.Exists(folderToExportTo))
            {
                return false;
            }

            // Counts the files that failed or were skipped; Export compares it with zero at the
            // end.
            var errorCounter = 0;

            // Each flag is tested on its own, so a combination such as Swus plus Basins writes
            // Swu.csv and then Basins.csv, always in this order.
            if ((exportFlags & WFDExportFlag.Swus) != 0)
                if (!WriteExportFile(network.SurfaceWaterUnits, "Swu", WFDNetworkExporter.ExportSurfaceWaterUnits))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.Basins) != 0)
                if (!WriteExportFile(network.DrainageBasins, "Basins", WFDNetworkExporter.ExportDrainageBasins))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.DimensionalDataDefinitions) != 0)
                if (!WriteExportFile(network.SourceNodes, "Dimensions", WFDNetworkExporter.ExportDimensionalDataDefinitions))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.Links) != 0)
                if (!WriteExportFile(network.WFDLinks, "Links", WFDNetworkExporter.ExportWFDLinks))
                    errorCounter++;
            // Reads the same links as the Links file but writes them with a different writer into
            // Flows.csv.
            if ((exportFlags & WFDExportFlag.InternalFlows) != 0)
                if (!WriteExportFile(network.WFDLinks, "Flows", WFDNetworkExporter.ExportFlows))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.PointSources) != 0)
                if (!WriteExportFile(network.SourceNodes, "PointSources", WFDNetworkExporter.ExportPointSources))
                    errorCounter++;
            // Flattens the point sources of all source nodes into one sequence, so a single file
            // holds every point source emission.
            if ((exportFlags & WFDExportFlag.PointSourceEmissions) != 0)
                if (!WriteExportFile(network.SourceNodes.SelectMany(n => n.PointSources), "EmPointSources", WFDNetworkExporter.ExportPointSourceEmissions))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.DiffuseSourceEmissions) != 0)
                if (!WriteExportFile(network.SourceNodes, "EmDifSources", WFDNetworkExporter.ExportDiffuseSourceEmissions))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.EcologicalVariables) != 0)
                if (!WriteExportFile(network.SurfaceWaterUnits, "EcoVars", WFDNetworkExporter.ExportEcologicalData))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.EcotopeAreas) != 0)
                if (!WriteExportFile(network.SurfaceWaterUnits, "EcotopeAreas", WFDNetworkExporter.ExportEcotopeAreas))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.EcotopeData) != 0)
                if (!WriteExportFile(network.SurfaceWaterUnits, "EcotopeData", WFDNetworkExporter.ExportEcotopeData))
                    errorCounter++;
            if ((exportFlags & WFDExportFlag.Phytoplankton) != 0)
                if (!WriteExportFile(network.SurfaceWaterUnits, "Phytoplankton", WFDNetworkExporter.ExportPhytoplankton))
                    errorCounter++;

            return errorCounter == 0;
        }

        #endregion

        /// <summary>
        /// Must be called before Export; a later call replaces all three settings for the next
        /// export.
        /// </summary>
        public void Configure(WFDExportFlag switches, string folder, bool replaceIfExists)
        {
            exportFlags = switches;
            folderToExportTo = folder;
            replaceIfExist = replaceIfExists;
        }

        #region Private methods

        /// <summary>
        /// Writes the file and capture any errors
        /// </summary>
        /// <param name="enumerable">The enumerable.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="export">The function which does the actual work.</param>
        /// <returns>
        /// True if succeeded, false if otherwise.
        /// </returns>
        private bool WriteExportFile<T>(IEnumerable<T> enumerable, string fileName, Func<IEnumerable<T>, string,int> export) 
        {
            // The name is the folder with name + ".csv" in it. For example, folder C:\out and
            // name "Basins" give C:\out\Basins.csv.
            var fullPathExportFile = System.IO.Path.Combine(folderToExportTo, fileName + ".csv");

            // With overwriting off, an existing file is left alone, and the skip counts as a
            // failure in Export.
            if (!replaceIfExist && System.IO.File.Exists(fullPathExportFile))
            {
                Log.WarnFormat(Resources.WFDNetworkFileExporter_WriteExportFile_Skipped_export, fullPathExportFile);
                return false;
            }

            var startWriteTimeStamp = DateTime.Now;

            try
            {
                // The number the writer returns is logged with the file name and the elapsed
                // seconds.
                var writeFile = export.Invoke(enumerable, fullPathExportFile);
                Log.InfoFormat(Resources.WFDNetworkFileExporter_WriteExportFile_Created_file, fileName, writeFile, (DateTime.Now - startWriteTimeStamp).TotalSeconds);
                return true;
            }
            catch (Exception exception)
            {
                // The exception is caught here and only its message is logged, so one bad file
                // does not stop the remaining exports.
                Log.ErrorFormat(Resources.WFDNetworkFileExporter_WriteExportFile_An_error_occurred_during_the_export_of_file, fileName, exception.Message);
                return false;
            }
        }

        #endregion
    }
}
