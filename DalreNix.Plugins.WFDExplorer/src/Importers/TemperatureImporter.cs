/*
 * Reads temperature rows (value, year, period) from a CSV file and appends the valid ones to a
 * caller-supplied collection of Temperature objects. ImporterHelper parses the file and hands each
 * row's fields to AddImportedTemperatures, which converts them to numbers. ImportTemperatures then
 * validates the results. Values outside 0 to 50, and year/period pairs already present, are logged
 * and skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public class TemperatureImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TemperatureImporter));
        /// <summary>
        /// The member order fixes the column order: value first, year second and period third. The
        /// member count is passed to CheckEnumLength.
        /// </summary>
        private enum TemperatureImportConstants
        {
            ValueNo,
            YearNo,
            PeriodNo
        }

        public static void ImportData(string filename, ImporterHelper.FileType fileType, System.Action action, string logInfoMessage)
        {
            ImporterHelper.ImportData(filename, fileType, action, logInfoMessage, Log);
        }

        public static void ImportTemperatures(string fileName, ICollection<Temperature> temperatures)
        {
            if (temperatures == null)
            {
                throw new ArgumentNullException("temperatures");
            }

            var importedTemperatures = ImporterHelper.ReadCsvFile<ImportedTemperature>(fileName, AddImportedTemperatures, Log, false);

            foreach (var importedTemperature in importedTemperatures)
            {
                // The accepted range is inclusive, so 0 and 50 pass, while -0.5 and 50.1 are
                // rejected by these two checks.
                if (importedTemperature.Value < 0)
                {
                    Log.ErrorFormat(Resources.TemperatureImporter_ImportTemperatures_Temperature_negative, importedTemperature.Value, importedTemperature.Year, importedTemperature.Period);
                    continue;
                }
                if (importedTemperature.Value > 50)
                {
                    Log.ErrorFormat(Resources.TemperatureImporter_ImportTemperatures_Temperature_bigger_than_50, importedTemperature.Value, importedTemperature.Year, importedTemperature.Period);
                    continue;
                }

                // Accepted rows are added immediately, so a later row in the same file with the
                // same year and period is also rejected. The first occurrence wins, whatever its
                // value.
                if (temperatures.Any(t => t.Year == importedTemperature.Year && t.Period == importedTemperature.Period))
                {
                    Log.ErrorFormat(Resources.TemperatureImporter_ImportTemperatures_Duplicate_temperature, importedTemperature.Year, importedTemperature.Period);
                    continue;
                }

                temperatures.Add(new Temperature
                {
                    Value = importedTemperature.Value,
                    Year = importedTemperature.Year,
                    Period = importedTemperature.Period
                });
            }
        }

        private static void AddImportedTemperatures(IList list, string[] args)
        {
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(TemperatureImportConstants), Log))
            {
                return;
            }

            // Text-to-number conversion goes through ImporterHelper's converters. A row with the
            // right field count always produces a record here, and range checks happen only
            // afterwards in ImportTemperatures.
            list.Add(new ImportedTemperature
                {
                    Value =   ImporterHelper.StringToFloat(args[(int)TemperatureImportConstants.ValueNo]),
                    Year =    ImporterHelper.StringToInteger(args[(int)TemperatureImportConstants.YearNo]),
                    Period =  ImporterHelper.StringToInteger(args[(int)TemperatureImportConstants.PeriodNo])
                });
        }
    }
}
