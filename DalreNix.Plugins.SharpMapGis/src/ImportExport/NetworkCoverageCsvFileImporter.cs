/*
 * Imports a three-column CSV file into an existing network coverage that is passed in as the
 * import target. ImportItem reads the file named by FilePath using CsvMappingData, so both must be
 * set before the call. It then checks the column types against NetworkLocationFormat and,
 * depending on that format, either writes values at branch and chainage locations or snaps X and Y
 * points onto the coverage within SnapTolerance. Every failure is logged and returns null, while a
 * successful import returns the same target object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils.Csv.Importer;
using DalreNix.Plugins.SharpMapGis.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Networks;
using NetTopologySuite.Geometries;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Provides file import capabilities for network coverages to DalreNix. 
    /// </summary>
    public class NetworkCoverageCsvFileImporter : IFileImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NetworkCoverageCsvFileImporter));

        public string Name
        {
            get { return Resources.NetworkCoverageCsvFileImporter_Name_Network_Data__CSV_; }
        }

        public string Category { get; private set; }

        public Bitmap Image { get; private set; }

        public IEnumerable<Type> SupportedItemTypes
        {
            get { yield return typeof (INetworkCoverage); }
        }

        public bool OpenViewAfterImport
        {
            get { return false; }
        }

        /// <summary>
        /// Any target is accepted here; ImportItem checks the target's type only after the file has
        /// been parsed.
        /// </summary>
        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        public bool CanImportOnRootLevel
        {
            get { return false; }
        }

        public string FileFilter
        {
            get { return string.Format("{0}|{1}", Resources.NetworkCoverageCsvFileImporter_FileFilter_CSV_Files, "*.csv"); }
        }

        public string TargetDataDirectory { get; set; }

        public bool ShouldCancel { get; set; }

        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        public object ImportItem(string path, object target)
        {
            // The null target is rejected before any file is read.
            if (target == null)
            {
                Log.Error(Resources.NetworkCoverageCsvFileImporter_ImportItem_Csv_import_failed__target_not_set);
                return null;
            }

            var importer = new CsvImporter();
            DataTable importedDataTable = importer.ImportCsv(FilePath, CsvMappingData);

            if (importedDataTable.HasErrors)
            {
                Log.ErrorFormat(Resources.NetworkCoverageCsvFileImporter_ImportItem_Csv_import_failed__please_check_the_file_layout);
                return null;
            }

            if (!IsValidTableFormat(importedDataTable))
            {
                Log.ErrorFormat(Resources.NetworkCoverageCsvFileImporter_ImportItem_Csv_import_failed__input_table_in_wrong_format_);
                return null;
            }

            // A target that is not a network coverage returns null without logging, after the file
            // has already been parsed.
            var networkCoverage = target as INetworkCoverage;

            if (networkCoverage == null)
            {
                return null;
            }

            // The two formats exclude each other, and any other format has already failed
            // IsValidTableFormat.
            if (NetworkLocationFormat == NetworkLocationImportFormat.BranchChainage)
            {
                ImportCoverageFromBranchChainageTable(networkCoverage, importedDataTable);
            }

            if (NetworkLocationFormat == NetworkLocationImportFormat.XYValues)
            {
                ImportCoverageFromXyCoordinatesTable(networkCoverage, importedDataTable);
            }

            return target;
        }

        private bool IsValidTableFormat(DataTable table)
        {
            // Exactly three columns are required. For BranchChainage they must be string, double
            // and double; for XYValues, all three must be double.
            if (table.Columns.Count != 3)
            {
                return false;
            }

            if (NetworkLocationFormat == NetworkLocationImportFormat.BranchChainage)
            {
                return table.Columns[0].DataType == typeof (string) &&
                       table.Columns[1].DataType == typeof (double) &&
                       table.Columns[2].DataType == typeof (double);
            }

            if (NetworkLocationFormat == NetworkLocationImportFormat.XYValues)
            {
                return table.Columns[0].DataType == typeof(double) &&
                       table.Columns[1].DataType == typeof(double) &&
                       table.Columns[2].DataType == typeof(double);
            }

            return false;
        }

        private void ImportCoverageFromBranchChainageTable(INetworkCoverage networkCoverage, DataTable importedDataTable)
        {
            var dataList = new List<Tuple<string, double, double>>();

            // The direct casts rely on the column types checked in IsValidTableFormat, so a DBNull
            // cell makes the cast throw InvalidCastException.
            foreach (DataRow dr in importedDataTable.Rows)
            {
                string branchName    = (string) dr[0];
                double chainage      = (double) dr[1];
                double valueToImport = (double) dr[2];

                dataList.Add(new Tuple<string, double, double>(branchName, chainage, valueToImport));
            }

            // Rows are grouped by branch name, so rows for one branch may be spread anywhere in
            // the file.
            ILookup<string, Tuple<string, double, double>> dataListGroupedByBranch = dataList.ToLookup(r => r.Item1);

            foreach (var locationGrouping in dataListGroupedByBranch)
            {
                // The branch is matched by exact, case-sensitive name, and the first match is
                // used.
                IBranch targetBranch = networkCoverage.Network.Branches.FirstOrDefault(b => b.Name == locationGrouping.Key);

                if (targetBranch == null)
                {
                    Log.ErrorFormat(Resources.NetworkCoverageCsvFileImporter_ImportCoverageFromBranchChainageTable_Branch___0___is_not_present_in_the_target_network, locationGrouping.Key);
                    continue;
                }

                // Only the locations on this branch are cleared, and only once per group, so
                // branches absent from the file keep their values and rows of the same branch do
                // not erase each other.
                networkCoverage.ClearLocations(targetBranch);
                foreach (Tuple<string, double, double> valueTuple in locationGrouping)
                {
                    // Chainages up to and including the branch length are accepted. For a branch
                    // 100 long, chainage 100 is stored, while 100.5 is logged and skipped.
                    if (valueTuple.Item2 <= targetBranch.Length)
                    {
                        networkCoverage[new NetworkLocation(targetBranch, valueTuple.Item2)] = valueTuple.Item3;
                    }
                    else
                    {
                        Log.ErrorFormat(Resources.NetworkCoverageCsvFileImporter_ImportCoverageFromBranchChainageTable_Could_not_import_value_to_branch___0___at_chainage__1___Did_you_resize_this_branch_, targetBranch.Name, valueTuple.Item2);
                    }
                }
            }
        }

        private void ImportCoverageFromXyCoordinatesTable(INetworkCoverage networkCoverage, DataTable importedDataTable)
        {
            IEnumerable<Tuple<IPoint, double>> pointValuePairs = GetPointValuePairs(importedDataTable);
            // Matching points to network locations within SnapTolerance is left to
            // NetworkCoverageHelper.
            NetworkCoverageHelper.SnapToCoverage(pointValuePairs, networkCoverage, SnapTolerance);
        }

        /// <summary>
        /// The rows are read lazily, as the snapping code enumerates them; columns 0, 1 and 2 give
        /// X, Y and value.
        /// </summary>
        private IEnumerable<Tuple<IPoint, double>> GetPointValuePairs(DataTable dataTable)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                yield return new Tuple<IPoint, double>(new NetTopologySuite.Geometries.Point((double)row[0], (double)row[1]), (double)row[2]);
            }
        }

        /// <summary>
        /// These settings are read by ImportItem and must be set before it runs.
        /// </summary>
        public NetworkLocationImportFormat NetworkLocationFormat { get; set; }

        public double SnapTolerance { get; set; }

        public string FilePath { get; set; }

        public CsvMappingData CsvMappingData { get; set; }
    }
}
