/*
 * Scores surface water units that use the regional knowledge rules method by exchanging CSV files
 * with an external program in a work directory. CalculateAndAddEcologyScores runs a fixed
 * sequence. It creates the directory, lets the subclass copy its program files, writes
 * Inputdata.csv with one semicolon-separated row per unit, and lets the subclass run the program.
 * It then checks the header of Outputdata.csv and parses its rows. Each row becomes per-metric
 * EcoResults, including a derived ECOLT minimum, and the chosen scores are written into every
 * output coverage keyed by unit. Subclasses supply only PrepareEcologyRunner and Calculate; the
 * file names and column layout are fixed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Csv;
using ObraZo.Utils.Data;
using ObraZo.Utils.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Networks;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Models.EcologyRunner
{
    /// <summary>
    /// Relays the regional knowledge rule data to an external program via a CSV file
    /// and reads it back in a CSV file.
    /// </summary>
    public abstract class StandardizedCsvFileEcologyRunner
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(StandardizedCsvFileEcologyRunner));

        /// <summary>
        /// Column order must match the value order built in CreateDataTableRow, 15 columns in all.
        /// </summary>
        private static readonly string[] InputHeaders =
            new[]
                {
                    "ID", "Waterbody", "Watertype",
                    "Meandering", "Shading", "Weirs", "Banks", "LevelControl", "Maintenance",
                    "Shipping", "Connectivity", "BOD", "Chloride", "P-total", "N-total",
                };

        /// <summary>
        /// The 15 input columns followed by four EQR score columns; the first line of
        /// Outputdata.csv must start with exactly these 19 names.
        /// </summary>
        private static readonly string[] OutputHeaders =
            new[]
                {
                    "ID", "Waterbody", "Watertype",
                    "Meandering", "Shading", "Weirs", "Banks", "LevelControl", "Maintenance",
                    "Shipping", "Connectivity", "BOD", "Chloride", "P-total", "N-total",
                    "EQRfytoplankton", "EQRaquaflora", "EQRmacroinv", "EQRfish",
                };

        /// <summary>
        /// Field indexes into a split output row: SwuIdNo is 0, and the four EQR values are 15 to
        /// 18, matching their positions in OutputHeaders.
        /// </summary>
        private enum OutputRecordConstants
        {
            SwuIdNo = 0,
            WaterbodyNo,
            WatertypeNo,
            MeanderingNo,
            ShadingNo,
            WeirsNo,
            BanksNo,
            LevelControlNo,
            MaintenanceNo,
            ShipingNo,
            ConnectivityNo,
            BODNo,
            ChlorideNo,
            P_totalNo,
            N_totalNo,
            EQRPhytoplanktonValueNo,
            EQRMacrophytesValueNo,
            EQRMacrofaunaValueNo,
            EQRFishValueNo
        }

        /// <summary>
        /// When null or empty, WorkDirectory falls back to the assembly folder.
        /// </summary>
        private string workDirectory;

        /// <summary>
        /// Called after the work directory exists and before Inputdata.csv is written.
        /// </summary>
        protected abstract void PrepareEcologyRunner();
        /// <summary>
        /// Called after Inputdata.csv is written; it must leave Outputdata.csv in the work
        /// directory.
        /// </summary>
        protected abstract void Calculate();

        /// <summary>
        /// Returns a value; if no work directory has been assigned, the value of the physical directory
        /// from where this assembly was started.
        /// </summary>
        public string WorkDirectory
        {
            protected get
            {
                if (!string.IsNullOrEmpty(workDirectory))
                {
                    return workDirectory;
                }
                // The fallback is the folder of the assembly defining this base class, not a
                // subclass's assembly.
                return Path.GetDirectoryName(typeof(StandardizedCsvFileEcologyRunner).Assembly.Location);
            }
            set
            {
                workDirectory = value;
            }
        }

        /// <summary>
        /// controlVariableValuesList must hold an entry for every unit using
        /// RegionalKnowledgeRules; a missing unit makes CreateStandardEcologyInputFile throw
        /// KeyNotFoundException. Exceptions from any step leave this method.
        /// </summary>
        public void CalculateAndAddEcologyScores(EcologyModel ecologyModel, Dictionary<SurfaceWaterUnit, Dictionary<IEcologicalVariable, float>> controlVariableValuesList)
        {
            var regionalKnowledgeRulesSurfaceWaterUnits =
                ecologyModel.WFDProject.WFDNetwork.SurfaceWaterUnits.Where(swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules).ToList();
            // These output coverages of the model are the targets that receive the parsed scores.
            var ecologyFeatureCoverages = ecologyModel.GetDataItems<WFDNetworkCoverage>(DataItemRole.Output).SelectValuesOfType<WFDNetworkCoverage>();

            {
                // Must precede PrepareEcologyRunner, which copies files into this directory.
                FileUtils.CreateDirectoryIfNotExists(WorkDirectory, true);

                PrepareEcologyRunner();

                PrepareInputdataCsv(regionalKnowledgeRulesSurfaceWaterUnits, controlVariableValuesList);

                Calculate();

                // On a bad header the method returns quietly, and no coverage is updated.
                if (!CheckOutputdataInCorrectFormat())
                {
                    return;
                }

                ParseOutput(ecologyModel.WFDProject.KnowledgeBaseModel.SupportedMetrics, regionalKnowledgeRulesSurfaceWaterUnits, ecologyFeatureCoverages);
            }
        }

        protected virtual void PrepareInputdataCsv(IEnumerable<SurfaceWaterUnit> regionalKnowledgeRulesSurfaceWaterUnits, Dictionary<SurfaceWaterUnit, Dictionary<IEcologicalVariable, float>> controlVariableValuesList)
        {
            try
            {
                // Overwrites any Inputdata.csv left by an earlier run.
                var file = Path.Combine(WorkDirectory, @"Inputdata.csv");
                File.WriteAllText(file, CreateStandardEcologyInputFile(regionalKnowledgeRulesSurfaceWaterUnits, controlVariableValuesList));
            }
            catch (Exception e)
            {
                // A failure here is logged and passed on, so Calculate does not run on a missing or
                // stale input file.
                Log.ErrorFormat("Unable to create ecology runner input file at {0}.\nError message: {1}", WorkDirectory, e.Message);
                throw;
            }
        }

        /// <summary>
        /// The first line, split on ';', must have at least 19 fields, with the first 19 equal to
        /// OutputHeaders by exact, case-sensitive comparison; extra trailing columns are allowed.
        /// An empty file gives an empty array and fails. A missing file makes the StreamReader
        /// constructor throw.
        /// </summary>
        protected virtual bool CheckOutputdataInCorrectFormat()
        {
            var file = Path.Combine(WorkDirectory, @"Outputdata.csv");
            using (StreamReader reader = new StreamReader(file))
            {
                string line = reader.ReadLine();
                string[] args = line != null ? line.Split(';') : new string[]{};

                if (args.Length >= OutputHeaders.Length)
                {
                    for (int i = 0; i < OutputHeaders.Length; i++)
                    {
                        if (!OutputHeaders[i].Equals(args[i]))
                        {
                            // Column numbers in the message are 1-based.
                            Log.ErrorFormat("Cannot parse because of wrong format in {0} for column {1}, expected header '{2}' but was '{3}'.", "'Outputdata.csv'", i + 1, OutputHeaders[i], args[i]);
                            return false;
                        }
                    }
                }
                else
                {
                    Log.ErrorFormat("Cannot parse {0} because of incorrect header format.", "'Outpudata.csv'");
                    return false;
                }
            }
            return true;
        }

        protected virtual void ParseOutput(IEnumerable<IEcologicalVariable> supportedMetrics, 
                                                     IEnumerable<SurfaceWaterUnit> regionalKnowledgeRulesSurfaceWaterUnits,
                                                     IEnumerable<IWFDNetworkCoverage> ecoFeatureCoverages)
        {
            // fixed resource
            var file = Path.Combine(WorkDirectory, @"Outputdata.csv");

            // Each CSV row's fields are turned into a StandardizedCsvFileRecordData by
            // AddOutputRecord.
            var readResults = ImporterHelper.ReadCsvFile<StandardizedCsvFileRecordData>(file, (list, args) => AddOutputRecord(list, args), Log);

            // Collect all SWUs which have scores set by their calculation method
            var regionalKnowledgeRulesSurfaceWaterUnitDictionary = regionalKnowledgeRulesSurfaceWaterUnits.GroupBy(swu => swu.Name).Select(swu => swu.First())
                                                                                                          .ToDictionary(swu => swu.Name);

            var coverageToValueMap = new Dictionary<IWFDNetworkCoverage, IDictionary<SurfaceWaterUnit, double>>();
            // Materialized once because the coverages are enumerated for every record and again
            // afterwards.
            var coverages = (ecoFeatureCoverages as IList<IWFDNetworkCoverage> ?? ecoFeatureCoverages.ToList());
            
            foreach (var result in readResults)
            {
                // Records without a unit ID are logged and skipped.
                if (string.IsNullOrEmpty(result.SwuId))
                {
                    Log.ErrorFormat("An ecology output data record is skipped because the surface water unit was not specified.");
                    continue;
                }
                SurfaceWaterUnit swu;
                // Units outside the regional knowledge rules set are skipped, so other methods'
                // scores are not overwritten.
                if (!regionalKnowledgeRulesSurfaceWaterUnitDictionary.TryGetValue(result.SwuId, out swu))
                {
                    Log.ErrorFormat("An ecology output data record is skipped because the surface water unit '{0}' is not in the collection of relevant surface water units.", result.SwuId);
                    continue;
                }
                // Builds one result per supported metric for this record.
                var ecoResults = ProcessOutputRecordIntoDictionary(result, supportedMetrics);

                foreach (var coverage in coverages)
                {
                    IDictionary<SurfaceWaterUnit, double> fcValueMapping;

                    if (!coverageToValueMap.TryGetValue(coverage, out fcValueMapping))
                    {
                        fcValueMapping = new Dictionary<SurfaceWaterUnit, double>();
                        coverageToValueMap[coverage] = fcValueMapping;
                    }

                    // The coverage's variable must be among supportedMetrics, or the indexer
                    // throws KeyNotFoundException. A missing value arrives as -999.9. A later row
                    // for the same unit overwrites the earlier score.
                    fcValueMapping[swu] = Convert.ToDouble(ecoResults[(IEcologicalVariable)coverage.WFDVariable].Score);
                }
            }

            // A coverage without an accepted record is left unchanged; the map entries are only
            // created inside the record loop.
            foreach (var coverage in coverages)
            {
                IDictionary<SurfaceWaterUnit, double> coverageValues;
                // With no accepted record for this coverage, an empty mapping is used, so
                // SetCoverageValues gets no values and no features.
                if (!coverageToValueMap.TryGetValue(coverage, out coverageValues))
                {
                    coverageValues = new Dictionary<SurfaceWaterUnit, double>();
                }
                // Values and Keys of one Dictionary enumerate in the same order, so the i-th value
                // belongs to the i-th unit.
                WFDCalculationHelper.SetCoverageValues(coverage, coverageValues.Values, coverageValues.Keys.OfType<IFeature>());
            }
        }

        /// <summary>
        /// Builds a table with the InputHeaders columns and one row per unit, then serializes it
        /// with ';' as the separator.
        /// </summary>
        private static string CreateStandardEcologyInputFile(IEnumerable<SurfaceWaterUnit> regionalKnowledgeRulesSurfaceWaterUnits, Dictionary<SurfaceWaterUnit, Dictionary<IEcologicalVariable, float>> controlVariableValuesList)
        {
            DataTable table = new DataTable();
            var columns = new DataColumn[ InputHeaders.Length];

            for (int i = 0; i < InputHeaders.Length; i++) {
                columns[i] = new DataColumn(InputHeaders[i]);
            }
            table.Columns.AddRange(columns);

            foreach (var swu in regionalKnowledgeRulesSurfaceWaterUnits)
            {
                // Indexing throws KeyNotFoundException when the unit has no control-variable
                // entry.
                table.Rows.Add(CreateDataTableRow(swu, controlVariableValuesList[swu]).ToArray());
            }

            return CommonCsvWriter.WriteToString(table, false, false, ';');
        }

        /// <summary>
        /// Values are looked up by knowledge-base names that differ from several headers: Shadow is
        /// Shading, Weir is Weirs, Shore is Banks, WaterlevelDynamics is LevelControl, and P and N
        /// are P-total and N-total. The 3 identity fields plus 12 variables give the 15
        /// InputHeaders.
        /// </summary>
        private static IEnumerable<string> CreateDataTableRow(SurfaceWaterUnit surfaceWaterUnit, Dictionary<IEcologicalVariable, float> ecoVariableValues)
        {
            return new List<string>
                        {
                            surfaceWaterUnit.Name,
                            surfaceWaterUnit.WaterBodyName,
                            surfaceWaterUnit.WFDTypeName,
                            EcovalueToString(ecoVariableValues, "Meandering"),
                            EcovalueToString(ecoVariableValues, "Shadow"),
                            EcovalueToString(ecoVariableValues, "Weir"),
                            EcovalueToString(ecoVariableValues, "Shore"),
                            EcovalueToString(ecoVariableValues, "WaterlevelDynamics"),
                            EcovalueToString(ecoVariableValues, "Maintenance"),
                            EcovalueToString(ecoVariableValues, "Shipping"),
                            EcovalueToString(ecoVariableValues, "Connectivity"),
                            EcovalueToString(ecoVariableValues, "BOD"),
                            EcovalueToString(ecoVariableValues, "Chloride"),
                            EcovalueToString(ecoVariableValues, "P"),
                            EcovalueToString(ecoVariableValues, "N")
                        };
        }

        private static string EcovalueToString(Dictionary<IEcologicalVariable, float> ecoVariableValues, string variableName)
        {
            // When no key has this name, FirstOrDefault returns a default pair whose Value is 0,
            // so a missing variable is written as "0", while NaN becomes an empty field.
            float val = ecoVariableValues.FirstOrDefault(ev => ev.Key.Name == variableName).Value;
            // Invariant culture writes 2.5 as "2.5", never "2,5", which keeps decimal commas out
            // of the values.
            return Single.IsNaN(val) ? "" : val.ToString(CultureInfo.InvariantCulture);
        }

        #region ReadCsvFile and helper methods

        /// <summary>
        /// Reads fields 0 and 15 to 18 only; a row with fewer than 19 fields throws
        /// IndexOutOfRangeException here.
        /// </summary>
        private static void AddOutputRecord(IList list, string[] args)
        {
            list.Add(new StandardizedCsvFileRecordData { SwuId = args[(int)OutputRecordConstants.SwuIdNo],
                PhytoplanktonValue = ImporterHelper.StringToFloat(args[(int) OutputRecordConstants.EQRPhytoplanktonValueNo]),
                MacorphytesValue = ImporterHelper.StringToFloat(args[(int) OutputRecordConstants.EQRMacrophytesValueNo]),
                MacrofaunaValue = ImporterHelper.StringToFloat(args[(int)OutputRecordConstants.EQRMacrofaunaValueNo]),
                FishValue = ImporterHelper.StringToFloat(args[(int)OutputRecordConstants.EQRFishValueNo])});
        }

        #endregion // ReadCsvFile and helper methods

        /// <summary>
        /// Gives each supported metric except ECOLT an EcoResult, taking scores for PHYTOPL,
        /// BENTINV, AQFLORA and FISH from the record, with NaN mapped to -999.9. ECOLT gets the
        /// lowest of the scores that are not -999.9, kept only within 0 to 1. Example: PHYTOPL 0.6,
        /// BENTINV 0.4 and FISH NaN give ECOLT 0.4. Scores of 1.2 and 1.5 give a minimum of 1.2,
        /// which is outside the range, so ECOLT becomes -999.9.
        /// </summary>
        private static IDictionary<IEcologicalVariable, IEcoResult> ProcessOutputRecordIntoDictionary(StandardizedCsvFileRecordData record, IEnumerable<IEcologicalVariable> supportedMetrics)
        {
            var ecoResults = new Dictionary<IEcologicalVariable, IEcoResult>();
            IEcologicalVariable ecologicalStatusClass = null;
            // -999.9 marks "no value yet"; comparisons against it use a tolerance of 0.000001.
            float ecologicalStatusClassValue = -999.9f;

            // Add an eco result for every knowledge base metric with an empty status score
            foreach (var ecoMetric in supportedMetrics)
            {
                // ECOLT gets no entry inside the loop; it is added after all the other scores are
                // known.
                if (ecoMetric.Name == "ECOLT") {
                    ecologicalStatusClass = ecoMetric;
                    
                }
                else
                {
                    var ecoMetricResult = new EcoResult
                                              {
                                                  Number = 0,
                                                  Dev = -999.9f
                                              };

                    // Check if the scores are known ecological variables
                    if (ecoMetric.Name == "PHYTOPL")
                    {
                        ecoMetricResult.Score = Single.IsNaN(record.PhytoplanktonValue) ? -999.9f : record.PhytoplanktonValue;
                    }
                    else if (ecoMetric.Name == "BENTINV")
                    {
                        ecoMetricResult.Score = Single.IsNaN(record.MacrofaunaValue) ? -999.9f : record.MacrofaunaValue;
                    }
                    else if (ecoMetric.Name == "AQFLORA")
                    {
                        ecoMetricResult.Score = Single.IsNaN(record.MacorphytesValue) ? -999.9f : record.MacorphytesValue;
                    }
                    else if (ecoMetric.Name == "FISH")
                    {
                        ecoMetricResult.Score = Single.IsNaN(record.FishValue) ? -999.9f : record.FishValue;
                    }

                    // Add throws ArgumentException if supportedMetrics lists the same metric
                    // twice.
                    ecoResults.Add(ecoMetric, ecoMetricResult);

                    // Recalculate the ecologicalStatusClassValue if needed
                    if (Math.Abs(ecoMetricResult.Score - -999.9f) > 0.000001) // if not default
                    {
                        // The first real score starts the minimum; later ones only lower it.
                        if (Math.Abs(ecologicalStatusClassValue - -999.9f) < 0.000001)
                        {
                            ecologicalStatusClassValue = ecoMetricResult.Score;
                        }
                        else
                        {
                            ecologicalStatusClassValue = ecoMetricResult.Score < ecologicalStatusClassValue ? ecoMetricResult.Score : ecologicalStatusClassValue;
                        }
                    }
                }
            }

            // Add the ecologicalStatusClass
            if (ecologicalStatusClass != null) 
            {
                // Only Score is set for ECOLT, unlike the other metrics, which also get Number 0
                // and Dev -999.9.
                var ecologicalStatusClassResult = new EcoResult
                {
                    Score = (ecologicalStatusClassValue >= 0 && ecologicalStatusClassValue <= 1) ? ecologicalStatusClassValue : -999.9f
                };

                ecoResults.Add(ecologicalStatusClass, ecologicalStatusClassResult);    
            }

            return ecoResults;
        }
    }

    /// <summary>
    /// One parsed output row: the unit ID and its four EQR scores, each of which may be NaN.
    /// </summary>
    public class StandardizedCsvFileRecordData
    {
        public string SwuId { get; set; }
        public float PhytoplanktonValue { get; set; }
        public float MacorphytesValue { get; set; }
        public float MacrofaunaValue { get; set; }
        public float FishValue { get; set; }
    }
}
