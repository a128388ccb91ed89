/*
 * Imports ecotope data from a CSV file into the surface water units of a network, accepting only
 * records that match a table of allowed combinations read from a second CSV of rules.
 * ImportEcotopeData copies the bundled rules file into a working directory and parses it with
 * ReadDataCheckFile into DataCheckEcotopeData rules. It then hands them to EvaluateEcotopeData
 * when at least one rule parsed. Each data record passes through a chain of Get* parsers that log
 * and return false on bad input, then through CombinationAllowed, which narrows the rules step by
 * step. An accepted record is written by the Set* method chosen by its metric and submetric. All
 * members are static; the shared log is the only channel for rejections, and progress goes to an
 * optional callback as a percentage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using log4net;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// Holds no instance state: every member is static, and the nested types only carry parsed rule
    /// and record data between the static methods.
    /// </summary>
    public class EcotopeDataImporter
    {
        /// <summary>
        /// Rejected records, rule lines and headers are reported here and skipped rather than
        /// thrown, so an import keeps going past bad lines.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(EcotopeDataImporter));

        /// <summary>
        /// Used when no working directory is given; it ends with a separator because callers append
        /// the file name by plain string concatenation.
        /// </summary>
        public static string DefaultWorkingDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Deltares", "Test", "DataCheck") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Column positions in a rules-file line, used as indexes into the split fields by
        /// AddDataCheckEcotopeDataRecord; the order must match the header checked in
        /// CheckDataCheckEcotopeDataHeader, where column 0 is METRICTYPE.
        /// </summary>
        private enum DataCheckRecordEcotopeDataConstants
        {
            WaterTypeNo = 0,
            MetricNo = 1,
            SubMetricNo = 2,
            TypeNo = 3,
            ParameterAllowedNo = 4,
            ValueAllowedNo = 5,
            CodeAllowedNo = 6,
            CodeValueAllowedNo = 7
        }

        /// <summary>
        /// Column positions in a data-file line, used by AddImportedEcotopeDataRecord; column 0 is
        /// NODEID in the header, and CodeNo and CodeValueNo are read only from 9-column lines.
        /// </summary>
        private enum EcotopeDataImportConstants
        {
            SwuIdNo = 0,
            EcotopeIdNo = 1,
            MetricNo = 2,
            SubMetricNo = 3,
            TypeNo = 4,
            SpeciesNo = 5,
            ValueNo = 6,
            CodeNo = 7,
            CodeValueNo = 8
        }

        /// <summary>
        /// One parsed rule: a record is allowed when at least one rule matches its metric,
        /// submetric and type, its species, value, code and code value, and the water type of its
        /// unit.
        /// </summary>
        public class DataCheckEcotopeData
        {
            public string WaterType { get; set; }

            public EcotopeDataMetricType Metric { get; set; }

            public EcotopeDataSubMetricType SubMetric { get; set; }

            public EcotopeDataDefinitionDataType Type { get; set; }

            public ParameterAllowedOption ParameterAllowedOption { get; set; }

            /// <summary>
            /// Lowercased and trimmed text, compared against the species only when
            /// ParameterAllowedOption is Specific.
            /// </summary>
            public string ParameterAllowed { get; set; }

            public ValueAllowedOption ValueAllowedOption { get; set; }

            public CodeAllowedOption CodeAllowedOption { get; set; }

            public string CodeAllowed { get; set; }

            /// <summary>
            /// Lowercased, trimmed, quote-stripped entries; a rule whose column was empty holds one
            /// empty string and so matches only an empty code value.
            /// </summary>
            public List<string> CodeValuesAllowed { get; set; }
        }

        /// <summary>
        /// Raw text of one rules-file line, kept unparsed until ReadDataCheckFile converts it into
        /// a DataCheckEcotopeData.
        /// </summary>
        public class DataCheckRecordEcotopeData
        {
            public string WaterType { get; set; }

            public string Metric { get; set; }

            public string SubMetric { get; set; }

            public string Type { get; set; }

            public string ParameterAllowed { get; set; }

            public string ValueAllowed { get; set; }

            public string CodeAllowed { get; set; }

            public string CodeValueAllowed { get; set; }
        }

        /// <summary>
        /// How a rule constrains the species column: it must be empty, any non-empty text (written
        /// as "*" in the rules file), or one specific name.
        /// </summary>
        public enum ParameterAllowedOption
        {
            Empty,
            [Description("*")]
            NotEmpty,
            /// <summary>
            /// Chosen for any text other than empty or "*"; the text itself is stored in
            /// ParameterAllowed.
            /// </summary>
            Specific
        };

        /// <summary>
        /// Only the presence of a value is checked against this; whether the text is a valid number
        /// in range is decided separately by GetValue.
        /// </summary>
        public enum ValueAllowedOption
        {
            Empty,
            [Description("number")]
            Number
        };

        /// <summary>
        /// The record's code must be empty or equal to the description text of Ext or Unt, compared
        /// case-insensitively in SelectRulesByCode.
        /// </summary>
        public enum CodeAllowedOption
        {
            Empty,
            [Description("ext")]
            Ext,
            [Description("unt")]
            Unt,
        };

        /// <summary>
        /// Entry point: validates network and ecotopes, refreshes the rules file, reads the rules,
        /// and evaluates the data file only when rules exist. filePath is passed on without a check
        /// here.
        /// </summary>
        public static void ImportEcotopeData(
            string filePath,                                           // filePath
            IWFDNetwork network,                                       // network
            IEventedList<Ecotope> ecotopes,                            // ecotopes definition
            string workingDirectory,                                   // WorkingDirectory to use for saving rules and logging
            Action<int> setProgress = null                             // progressbar
            )       
        {
            if (network == null)
            {
                throw new ArgumentNullException("network");
            }
            if (ecotopes == null)
            {
                throw new ArgumentNullException("ecotopes");
            }

            // The working directory is joined by concatenation, so it needs a trailing separator:
            // "C:\work\" becomes "C:\work\DataCheck\", while "C:\work" would become
            // "C:\workDataCheck\".
            string dataCheckDirectory = (!String.IsNullOrEmpty(workingDirectory)) ? workingDirectory + "DataCheck" + Path.DirectorySeparatorChar : DefaultWorkingDirectory;
            // The bundled rules file is copied out before every import, over the copy of an
            // earlier import.
            CopyDataCheckFile(dataCheckDirectory);
            // Reads the copy just made, not the bundled file, so the rules come from the working
            // directory.
            var dataCheckRules = ReadDataCheckFile(dataCheckDirectory + "DataCheckEcotopeData.csv");

            // When no rule line parsed, one error is logged and the data file is never read; with
            // zero rules CombinationAllowed would reject every record anyway.
            if (dataCheckRules.Count > 0)
            {
                EvaluateEcotopeData(dataCheckRules, filePath, network, ecotopes, setProgress);
            }
            else
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_ImportEcotopeData_Something_went_wrong_while_reading_the_data_check_file_for_ecotope_data__Therefore_the_ecotope_data_is_not_imported_);
            }
        }

        /// <summary>
        /// Reads every data record, validates it, checks it against the rules, and writes accepted
        /// records into the ecotope definitions of their units. Public so it can run with a rule
        /// list built elsewhere; progress goes from 0 to 100.
        /// </summary>
        public static void EvaluateEcotopeData(                   
            IList<DataCheckEcotopeData> dataCheckRules,
            string filePath,                                           // filePath
            IWFDNetwork network,                                       // network
            IEventedList<Ecotope> ecotopes,                            // ecotopes definition  
            Action<int> setProgress = null                             // progressbar
            )
        {
            SetProgress(setProgress, 0.0f);

            // Each line is turned into an ImportedEcotopeData by AddImportedEcotopeDataRecord; the
            // header is validated by CheckEcotopeDataHeader.
            IList<ImportedEcotopeData> importedEcotopeData = ImporterHelper.ReadCsvFile<ImportedEcotopeData>(filePath, AddImportedEcotopeDataRecord, Log, true, CheckEcotopeDataHeader);
            var nrOfRecords = importedEcotopeData.Count;
            int recordCounter = 0;

            foreach (var record in importedEcotopeData)
            {
                string ecotopeId;
                Ecotope ecotope;

                // Counted before validation, so rejected records still advance the fraction used
                // for progress.
                recordCounter++;

                SurfaceWaterUnit surfaceWaterUnit;

                EcotopeDataMetricType metric;
                EcotopeDataSubMetricType subMetric;
                EcotopeDataDefinitionDataType type;
                string species;
                float value;
                string code;
                string codeValue;

                // The && chain stops at the first failing step, which has already logged its
                // reason, so each rejected record gives one error. The order matters: the
                // submetric depends on the metric, the type on both, and the value range on the
                // type. CombinationAllowed gets the raw value text, because it only tests whether
                // a value is present.
                if (GetSurfaceWaterUnit(record.SwuId, out surfaceWaterUnit, network)                           &&
                    GetEcotopeId(record.EcotopeId, ecotopes, out ecotopeId)                                    &&
                    GetMetric(false, record.Metric, out metric)                                                &&
                    GetSubMetric(false, record.SubMetric, metric, out subMetric)                               &&
                    GetMetricType(false, record.Type, metric, subMetric, out type)                             &&
                    GetSpecies(record.Species, out species)                                                    &&
                    GetValue(record.Value, type, out value)                                                    &&
                    GetCode(record.Code, out code)                                                             &&
                    GetCodeValue(record.CodeValue, out codeValue)                                              &&
                    CombinationAllowed(dataCheckRules, surfaceWaterUnit, ecotopeId,
                                        metric, subMetric, type, species, record.Value, code, codeValue)
                    )
                {
                    // Cannot fail to find the ecotope, because GetEcotopeId already checked that
                    // the name exists, using the same case-sensitive comparison.
                    ecotope = ecotopes.First(e => e.Name == ecotopeId);
                    // Registers the unit's water type on the ecotope before data is written, so
                    // the ecotope lists every water type it has data for.
                    UpdateEcotope(ecotope, surfaceWaterUnit);

                    // GetSurfaceWaterUnit only accepts units using the Ecotopes calculation
                    // method, and this cast relies on that; any other data object would throw
                    // InvalidCastException.
                    var ecotopeData = (EcotopeData)surfaceWaterUnit.EcologicalData;

                    // First needs the unit to already hold a definition for this ecotope, and
                    // throws InvalidOperationException when none matches.
                    var ecotopeDataDefinition = ecotopeData.EcotopeDataDefinitions.First(ed => ed.Ecotope == ecotope);

                    // Runs before the Set* call updates this unit's data type, and only logs
                    // conflicts with other units; the record is still imported.
                    CheckWaterBodyTypeCompliance(surfaceWaterUnit, metric, subMetric, type);

                    // Metric NA cannot reach this point because GetMetric rejects it. Phytobenthos
                    // and benthic invertebrates take only a value, while fish and macrophytes also
                    // carry species, code and code value.
                    switch (metric)
                    {
                        case EcotopeDataMetricType.Fish:
                            SetFishData(ecotopeData, ecotopeDataDefinition, type, species, value, code, codeValue);
                            break;
                        case EcotopeDataMetricType.AquaticFlora:
                            switch (subMetric)
                            {
                                case EcotopeDataSubMetricType.Abundance:
                                    SetAbundanceData(ecotopeData, ecotopeDataDefinition, type, species, value);
                                    break;
                                case EcotopeDataSubMetricType.Phytobenthos:
                                    SetPhytobentosData(ecotopeData, ecotopeDataDefinition, type, value);
                                    break;
                                case EcotopeDataSubMetricType.Macrophytes:
                                    SetMacrophytesData(ecotopeData, ecotopeDataDefinition, type, species, value, code, codeValue);
                                    break;

                            }
                            break;
                        case EcotopeDataMetricType.BenthicInvertebrates:
                            SetBenthicInvertebratesData(ecotopeData, ecotopeDataDefinition, type, value);
                            break;
                    }

                    // Updated only after an accepted record: with 4 records where record 2 is
                    // rejected, the callback gets 25, then 75, then 100, and 100 again at the end.
                    SetProgress(setProgress, (recordCounter / (float)nrOfRecords));
                }
            }

            SetProgress(setProgress, 1);
        }
        
        /// <summary>
        /// Turns a fraction into a whole percentage by truncation, so 1/3 becomes 33. A missing
        /// callback or a fraction outside 0..1 is silently ignored.
        /// </summary>
        private static void SetProgress(Action<int> setProgress, float value)
        {
            if ((setProgress != null) && (value >= 0) && (value <= 1))
            {
                setProgress((int)(value * 100));
            }
        }

        /// <summary>
        /// Logs every other unit in the same water body whose recorded data type for this metric
        /// differs from the incoming type and is not None. Only abundance, macrophytes and fish are
        /// compared; phytobenthos and benthic invertebrates leave the query null, and a None type
        /// or a unit without a water body returns at once.
        /// </summary>
        private static void CheckWaterBodyTypeCompliance(SurfaceWaterUnit surfaceWaterUnit, EcotopeDataMetricType metric, EcotopeDataSubMetricType subMetric, EcotopeDataDefinitionDataType type)
        {
            if (type == EcotopeDataDefinitionDataType.None) return;
            if (surfaceWaterUnit == null) return;
            if (surfaceWaterUnit.WaterBody == null) return;
            // Except removes the unit being imported, so it is never compared with itself.
            var otherSurfaceWaterUnitsInWaterBody = surfaceWaterUnit.WaterBody.SurfaceWaterUnits.Except(new[] { surfaceWaterUnit });

            IEnumerable<SurfaceWaterUnit> otherSurfaceWaterUnitWithConflictingEcotopeData = null;

            switch (metric)
            {
                case EcotopeDataMetricType.AquaticFlora:
                    switch (subMetric)
                    {
                        case EcotopeDataSubMetricType.Abundance:
                            // With an incoming type EQR, another unit with DataTypeAbundance Value
                            // is reported, while one still at None is not.
                            otherSurfaceWaterUnitWithConflictingEcotopeData = otherSurfaceWaterUnitsInWaterBody.Where(swu => (((EcotopeData) swu.EcologicalData).DataTypeAbundance != type &&
                                                                                                                            (((EcotopeData) swu.EcologicalData).DataTypeAbundance != EcotopeDataDefinitionDataType.None)));
                            break;
                        case EcotopeDataSubMetricType.Macrophytes:
                            otherSurfaceWaterUnitWithConflictingEcotopeData = otherSurfaceWaterUnitsInWaterBody.Where(swu => (((EcotopeData) swu.EcologicalData).DataTypeMacrophytes != type &&
                                                                                                                            (((EcotopeData) swu.EcologicalData).DataTypeMacrophytes != EcotopeDataDefinitionDataType.None)));
                            break;
                    }
                    break;
                case EcotopeDataMetricType.Fish:
                    otherSurfaceWaterUnitWithConflictingEcotopeData = otherSurfaceWaterUnitsInWaterBody.Where(swu => (((EcotopeData) swu.EcologicalData).DataTypeFish != type &&
                                                                                                                    (((EcotopeData) swu.EcologicalData).DataTypeFish != EcotopeDataDefinitionDataType.None)));
                    break;
            }

            // The query is deferred and is evaluated only here, against the units' data types as
            // they stand at this moment.
            if (otherSurfaceWaterUnitWithConflictingEcotopeData != null)
                foreach (var offendingSurfaceWaterUnit in otherSurfaceWaterUnitWithConflictingEcotopeData)
                {
                    Log.ErrorFormat(Resources.EcotopeDataImporter_CheckWaterBodyTypeCompliance_Ecotope_Changed_Due_To_Import, offendingSurfaceWaterUnit.Name, type, surfaceWaterUnit.Name);
                }
        }

        /// <summary>
        /// Narrows the rule list in two stages. The first five filters depend only on the record,
        /// and an empty result logs the bare combination. The water-type filter then needs the unit
        /// and ecotope, and an empty result logs them as well. Returns true when at least one rule
        /// survives both stages. value is the raw text, not the parsed number.
        /// </summary>
        public static bool CombinationAllowed(
            IList<DataCheckEcotopeData> dataCheckRules,
            SurfaceWaterUnit surfaceWaterUnit,
            string ecotopeId,                       
            EcotopeDataMetricType metric,
            EcotopeDataSubMetricType subMetric,
            EcotopeDataDefinitionDataType type,
            string species,
            string value,
            string code,
            string codeValue)
        {

            var rules = SelectRulesByMetricCombination(dataCheckRules, metric, subMetric, type);
            rules = SelectRulesBySpecies(rules, species);
            rules = SelectRulesByValue(rules, value);
            rules = SelectRulesByCode(rules, code);
            rules = SelectRulesByCodeValue(rules, codeValue);

            if (rules.Count() < 1)
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_Combination_0_is_not_allowed, metric + ";" + subMetric + ";" + type + ";" + species + ";" + value + ";" + code + ";" + codeValue);
                return false;
            }
            
            // The water type comes from the ecotope's area definition on this unit when it has a
            // non-empty MetricType, and from the unit's WFD type name otherwise.
            var watertype = "";
            var ecotopeAreaDefinition = ((EcotopeData)surfaceWaterUnit.EcologicalData).EcotopeAreaDefinitions.FirstOrDefault(a => a.Ecotope.Name == ecotopeId);
            if (ecotopeAreaDefinition != null)
            {
                watertype = ecotopeAreaDefinition.MetricType;
            }

            if (string.IsNullOrEmpty(watertype))
            {
                watertype = surfaceWaterUnit.WFDTypeName;
            }
            // SelectRulesByWatertype takes the first character of the water type, so the value
            // here has to be non-empty.
            rules = SelectRulesByWatertype(rules, watertype);

            if (!rules.Any())
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_Node_0_Ecotope_1_Combination_2_is_not_allowed_for_metrictype_3_,
                    surfaceWaterUnit.Name, 
                    ecotopeId,
                    metric + ";" + subMetric + ";" + type + ";" + species + ";" + value + ";" + code + ";" + codeValue,
                    watertype
                    );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exact match on all three enum values; a rule for a different type under the same metric
        /// does not match.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesByMetricCombination(
                            IList<DataCheckEcotopeData> dataCheckRules,
                            EcotopeDataMetricType metric,
                            EcotopeDataSubMetricType subMetric,
                            EcotopeDataDefinitionDataType type)
        {
            return dataCheckRules.Where(r => r.Metric.Equals(metric) && r.SubMetric.Equals(subMetric) && r.Type.Equals(type)).ToList();
        }

        /// <summary>
        /// A rule with "*" accepts species "x" but rejects an empty species; a Specific rule
        /// accepts only its own name, ignoring case. GetSpecies has already trimmed and lowercased
        /// the species.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesBySpecies(
                            IList<DataCheckEcotopeData> dataCheckRules,
                            string species)
        {
            return dataCheckRules.Where(r => (r.ParameterAllowedOption == ParameterAllowedOption.Empty && species == "") ||
                                     (r.ParameterAllowedOption == ParameterAllowedOption.NotEmpty && species != "") ||
                                     (r.ParameterAllowedOption == ParameterAllowedOption.Specific && r.ParameterAllowed.Equals(species, StringComparison.InvariantCultureIgnoreCase))
                                     ).ToList();
        }

        /// <summary>
        /// Only presence is tested: a "number" rule rejects an empty value and an empty rule
        /// rejects any value, whatever its text.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesByValue(
                            IList<DataCheckEcotopeData> dataCheckRules,
                            string value)
        {
            return dataCheckRules.Where(r => (r.ValueAllowedOption == ValueAllowedOption.Empty && value == "") ||
                                             (r.ValueAllowedOption == ValueAllowedOption.Number && value != "")
                                            ).ToList();
        }

        /// <summary>
        /// The code has been trimmed and lowercased by GetCode, so "EXT" in the data matches an Ext
        /// rule; any code other than empty, ext or unt matches no rule and the record is rejected.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesByCode(
                            IList<DataCheckEcotopeData> dataCheckRules,
                            string code)
        {
            return dataCheckRules.Where(r => (r.CodeAllowedOption == CodeAllowedOption.Empty && code == "") ||
                                             (r.CodeAllowedOption == CodeAllowedOption.Ext && code.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(CodeAllowedOption.Ext), StringComparison.OrdinalIgnoreCase)  ) ||
                                             (r.CodeAllowedOption == CodeAllowedOption.Unt && code.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(CodeAllowedOption.Unt), StringComparison.OrdinalIgnoreCase))
                                            ).ToList();
        }

        /// <summary>
        /// Each rule lists the code values it allows; the record's code value must equal one of
        /// them, ignoring case. A rule with no list never matches.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesByCodeValue(
                            IList<DataCheckEcotopeData> dataCheckRules,
                            string codeValue)
        {
            return dataCheckRules.Where(r => (r.CodeValuesAllowed != null && r.CodeValuesAllowed.Count(v => v.Equals(codeValue, StringComparison.OrdinalIgnoreCase)) > 0)
                                            ).ToList();
        }

        /// <summary>
        /// A rule matches either the whole water type or its first character: for water type "R4",
        /// rules written "R4" and "R" both match. Rule water types were uppercased on reading, and
        /// the comparison ignores case.
        /// </summary>
        private static IList<DataCheckEcotopeData> SelectRulesByWatertype(
                    IList<DataCheckEcotopeData> dataCheckRules,
                    string watertype)
        {
            //allow watertypecode and watertype which we want to phase out
            return dataCheckRules.Where(r => r.WaterType.Equals(watertype.Substring(0, 1), StringComparison.OrdinalIgnoreCase) ||
                                            r.WaterType.Equals(watertype, StringComparison.OrdinalIgnoreCase)
                                            ).ToList();
        }

        /// <summary>
        /// Never rejects: any species text, including empty, is accepted after trimming and
        /// lowercasing. The input must not be null, because Trim would throw.
        /// </summary>
        public static bool GetSpecies(string specifiedSpecies, out string species)
        {
            species = specifiedSpecies.Trim().ToLower();
            return true;
        }

        /// <summary>
        /// An empty value is accepted as NaN. Otherwise the text is parsed, and NaN from the parser
        /// means invalid. The range then depends on the type: EQR must lie in 0..1 inclusive,
        /// Species and Value must not be negative, and other types are unchecked. For example, EQR
        /// "1.2" is rejected and "0.8" is accepted.
        /// </summary>
        public static bool GetValue(string specifiedValue, EcotopeDataDefinitionDataType type, out float value)
        {
            // Only the exact empty string counts as missing; a value of spaces goes to the parser.
            if (specifiedValue == "")
            {
                value = float.NaN;
                return true;
            }

            value = ImporterHelper.StringToFloat(specifiedValue);
            if (float.IsNaN(value))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_GetValue_VALUE_0_is_invalid, specifiedValue);
                value = float.NaN;
                return false;
            }

            // Types not listed, such as None, take any parsed number.
            switch (type)
            {
                case EcotopeDataDefinitionDataType.EQR:
                    if (value < 0)
                    {
                        Log.ErrorFormat(Resources.EcotopeDataImporter_Negative_eqr_score_was_specified);
                        value = float.NaN;
                        return false;
                    }
                    if (value > 1)
                    {
                        Log.ErrorFormat(Resources.EcotopeDataImporter_Eqr_score_larger_than_1_was_specified);
                        value = float.NaN;
                        return false;
                    }
                    break;
                case EcotopeDataDefinitionDataType.Species:
                    if (value < 0)
                    {
                        Log.ErrorFormat(Resources.EcotopeDataImporter_GetValue_Negative_Species_Value_Specified);
                        value = float.NaN;
                        return false;
                    }
                    break;
                case EcotopeDataDefinitionDataType.Value:
                    if (value < 0)
                    {
                        Log.ErrorFormat(Resources.EcotopeDataImporter_Negative_abundance_value_was_specified);
                        value = float.NaN;
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// A null code, as left by 7-column lines, becomes empty so that the rule filters see ""
        /// rather than null.
        /// </summary>
        public static bool GetCode(string specifiedCode, out string code)
        {
            if (specifiedCode == null)
            {
                code = "";
                return true;
            }
            code = specifiedCode.Trim().ToLower();
            return true;
        }

        /// <summary>
        /// Same handling as GetCode: null becomes empty, anything else is trimmed and lowercased.
        /// </summary>
        public static bool GetCodeValue(string specifiedCodeValue, out string codeValue)
        {
            if (specifiedCodeValue == null)
            {
                codeValue = "";
                return true;
            }
            codeValue = specifiedCodeValue.Trim().ToLower();
            return true;
        }

        /// <summary>
        /// Finds the first unit whose name matches ignoring case, and accepts it only when it uses
        /// the Ecotopes calculation method; on every failure the out value is null.
        /// </summary>
        private static bool GetSurfaceWaterUnit(string specifiedSwuId, out SurfaceWaterUnit surfaceWaterUnit, IWFDNetwork network)
        {
            if (String.IsNullOrEmpty(specifiedSwuId))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_No_surface_water_unit_was_specified);
                surfaceWaterUnit = null;
                return false;
            }
            surfaceWaterUnit = network.SurfaceWaterUnits.FirstOrDefault(n => n.Name.Equals(specifiedSwuId, StringComparison.InvariantCultureIgnoreCase));
            if (surfaceWaterUnit == null)
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_Surface_water_unit_not_found_in_the_network, specifiedSwuId);
                return false;
            }
            if (surfaceWaterUnit.EcologyCalculationMethod != EcologyCalculationMethod.Ecotopes)
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_GetSurfaceWaterUnit_Surface_water_unit_with_wrong_calcultation_type_was_specified, specifiedSwuId);
                surfaceWaterUnit = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike unit names, ecotope names must match exactly, case included; the name is returned
        /// unchanged.
        /// </summary>
        private static bool GetEcotopeId(string specifiedEcotopeId, IEnumerable<Ecotope> ecotopes, out string ecotopeId)
        {
            if (String.IsNullOrEmpty(specifiedEcotopeId))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_No_ecotope_id_was_specified);
                ecotopeId = String.Empty;
                return false;
            }
            if (ecotopes.All(e => e.Name != specifiedEcotopeId))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_GetEcotopeId_Nonexistent_ecotope_id_specified, specifiedEcotopeId);
                ecotopeId = String.Empty;
                return false;
            }

            ecotopeId = specifiedEcotopeId;
            return true;
        }

        /// <summary>
        /// datacheck only selects the wording of log messages, naming either a rule line or a data
        /// record. The text is compared case-insensitively with the Description text of each
        /// metric, and NA is returned on failure.
        /// </summary>
        private static bool GetMetric(bool datacheck, string specifiedMetric, out EcotopeDataMetricType metric)
        {
            var recordType = (datacheck) ? Resources.EcotopeDataImporter_A_data_check_record_for_ecotope_data : Resources.EcotopeDataImporter_An_ecotope_data_record;
            
            if (String.IsNullOrEmpty(specifiedMetric))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_No_metric_was_specified, recordType);
                metric = EcotopeDataMetricType.NA;
                return false;
            }
            if (specifiedMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataMetricType.Fish), StringComparison.OrdinalIgnoreCase))
            {
                metric = EcotopeDataMetricType.Fish;
                return true;
            }
            if (specifiedMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataMetricType.AquaticFlora), StringComparison.OrdinalIgnoreCase))
            {
                metric = EcotopeDataMetricType.AquaticFlora;
                return true;
            }
            if (specifiedMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataMetricType.BenthicInvertebrates), StringComparison.OrdinalIgnoreCase))
            {
                metric = EcotopeDataMetricType.BenthicInvertebrates;
                return true;
            }
            Log.ErrorFormat(Resources.EcotopeDataImporter_Invalid_metric_was_specified, recordType, specifiedMetric);
            metric = EcotopeDataMetricType.NA;
            return false;
        }

        /// <summary>
        /// Only aquatic flora takes a submetric. For the other metrics the column must be empty and
        /// yields NA, while any text rejects the line. For aquatic flora, one of phytobenthos,
        /// abundance or macrophytes is required.
        /// </summary>
        private static bool GetSubMetric(bool datacheck, string specifiedSubMetric, EcotopeDataMetricType metric, out EcotopeDataSubMetricType subMetric)
        {
            var recordType = (datacheck) ? Resources.EcotopeDataImporter_A_data_check_record_for_ecotope_data : Resources.EcotopeDataImporter_An_ecotope_data_record;

            if (metric != EcotopeDataMetricType.AquaticFlora)
            {
                if (!String.IsNullOrEmpty(specifiedSubMetric))
                {
                    Log.ErrorFormat("{0} is ignored because submetric '{1}' is unknown for metric {2}", recordType, specifiedSubMetric, metric);
                    subMetric = EcotopeDataSubMetricType.NA;
                    return false;
                }
                subMetric = EcotopeDataSubMetricType.NA;
                return true;
            }

            if (String.IsNullOrEmpty(specifiedSubMetric))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_No_sub_metric_was_specified, recordType);
                subMetric = EcotopeDataSubMetricType.NA;
                return false;
            }
            if (specifiedSubMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataSubMetricType.Phytobenthos), StringComparison.OrdinalIgnoreCase))
            {
                subMetric = EcotopeDataSubMetricType.Phytobenthos;
                return true;
            }
            if (specifiedSubMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataSubMetricType.Abundance), StringComparison.OrdinalIgnoreCase))
            {
                subMetric = EcotopeDataSubMetricType.Abundance;
                return true;
            }
            if (specifiedSubMetric.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataSubMetricType.Macrophytes), StringComparison.OrdinalIgnoreCase))
            {
                subMetric = EcotopeDataSubMetricType.Macrophytes;
                return true;
            }
            Log.ErrorFormat(Resources.EcotopeDataImporter_Invalid_sub_metric_was_specified, recordType, specifiedSubMetric);
            subMetric = EcotopeDataSubMetricType.NA;
            return false;
        }

        /// <summary>
        /// None and EQR are accepted for every metric. Value is accepted only for aquatic-flora
        /// abundance, and Species only for macrophytes and fish. Phytobenthos and benthic
        /// invertebrates therefore accept only None or EQR.
        /// </summary>
        private static bool GetMetricType(bool datacheck, string specifiedType, EcotopeDataMetricType metric, EcotopeDataSubMetricType subMetric, out EcotopeDataDefinitionDataType type)
        {
            var recordType = (datacheck) ? Resources.EcotopeDataImporter_A_data_check_record_for_ecotope_data : Resources.EcotopeDataImporter_An_ecotope_data_record;

            if (String.IsNullOrEmpty(specifiedType))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_GetMetricType_Type_Not_Specified, recordType);
                type = EcotopeDataDefinitionDataType.None;
                return false;
            }
            if (specifiedType.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataDefinitionDataType.None), StringComparison.OrdinalIgnoreCase))
            {
                type = EcotopeDataDefinitionDataType.None;
                return true;
            }
            if (specifiedType.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataDefinitionDataType.EQR), StringComparison.OrdinalIgnoreCase))
            {
                type = EcotopeDataDefinitionDataType.EQR;
                return true;
            }
            switch (metric)
            {
                case EcotopeDataMetricType.AquaticFlora:
                    switch (subMetric)
                    {
                        case EcotopeDataSubMetricType.Abundance:
                            if (specifiedType.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataDefinitionDataType.Value), StringComparison.OrdinalIgnoreCase))
                            {
                                type = EcotopeDataDefinitionDataType.Value;
                                return true;
                            }
                            break;
                        case EcotopeDataSubMetricType.Macrophytes:
                            if (specifiedType.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataDefinitionDataType.Species), StringComparison.OrdinalIgnoreCase))
                            {
                                type = EcotopeDataDefinitionDataType.Species;
                                return true;
                            }
                            break;                       
                    }
                    break;
                case EcotopeDataMetricType.Fish:
                    if (specifiedType.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(EcotopeDataDefinitionDataType.Species), StringComparison.OrdinalIgnoreCase))
                    {
                        type = EcotopeDataDefinitionDataType.Species;
                        return true;
                    }
                    break;
            }
            Log.ErrorFormat(Resources.EcotopeDataImporter_GetMetricType_Invalid_Type_Specified, recordType, specifiedType);
            type = EcotopeDataDefinitionDataType.None;
            return false;
        }

        /// <summary>
        /// Rule water types are stored trimmed and uppercased; an empty one rejects the rule line.
        /// </summary>
        private static bool GetWaterType(string specifiedType, out String type)
        {
            if (string.IsNullOrEmpty(specifiedType))
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_GetWaterType_A_data_check_record_for_ecotope_data_is_ignored_because_no_watertype_was_specified);
                type = "";
                return false;
            }
            type = specifiedType.Trim().ToUpper();
            return true;
        }

        /// <summary>
        /// Never rejects. Empty text gives Empty, "*" gives NotEmpty, and any other text gives
        /// Specific, with the lowercased text returned for comparison. The input must not be null.
        /// </summary>
        public static bool GetParameterAllowed(string specifiedParameter, out ParameterAllowedOption parameterOption, out String parameter)
        {
            parameter = specifiedParameter.Trim().ToLower();
            if (parameter == "")
            {
                parameterOption = ParameterAllowedOption.Empty;
                return true;
            }
            if (parameter.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(ParameterAllowedOption.NotEmpty), StringComparison.OrdinalIgnoreCase))
            {
                parameterOption = ParameterAllowedOption.NotEmpty;
                return true;
            }
            parameterOption = ParameterAllowedOption.Specific;
            return true;
        }

        /// <summary>
        /// Only an empty column or "number" (any case) is valid; anything else rejects the whole
        /// rule line.
        /// </summary>
        public static bool GetValueAllowed(string specifiedValue, out ValueAllowedOption valueOption)
        {
            var value = specifiedValue.Trim().ToLower();
            if (value == "")
            {
                valueOption = ValueAllowedOption.Empty;
                return true;
            }
            if (value.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(ValueAllowedOption.Number), StringComparison.OrdinalIgnoreCase))
            {
                valueOption = ValueAllowedOption.Number;
                return true;
            }
            valueOption = ValueAllowedOption.Empty;
            Log.ErrorFormat(Resources.EcotopeDataImporter_GetValueAllowed_A_data_check_record_for_ecotope_data_is_ignored_because_VALUE_ALLOWED___0___is_not_valid, value);
            return false;
        }

        /// <summary>
        /// Empty, "ext" or "unt" in any case are valid; any other text rejects the rule line, with
        /// the lowercased text in the message.
        /// </summary>
        public static bool GetCodeAllowed(string specifiedCode, out CodeAllowedOption codeOption, out String code)
        {
            code = specifiedCode.Trim().ToLower();
            if (code == "")
            {
                codeOption = CodeAllowedOption.Empty;
                return true;
            }
            if (code.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(CodeAllowedOption.Ext), StringComparison.OrdinalIgnoreCase))
            {
                codeOption = CodeAllowedOption.Ext;
                return true;
            }
            if (code.Equals(EnumDescriptionAttributeTypeConverter.GetEnumDescription(CodeAllowedOption.Unt), StringComparison.OrdinalIgnoreCase))
            {
                codeOption = CodeAllowedOption.Unt;
                return true;
            }
            codeOption = CodeAllowedOption.Empty;
            Log.ErrorFormat(Resources.EcotopeDataImporter_GetCodeAllowed_A_data_check_record_for_ecotope_data_is_ignored_because_CODE_ALLOWED___0___is_not_valid, code);
            return false;
        }

        /// <summary>
        /// Splits on commas and never rejects. For example, "A", b gives the entries a and b, and
        /// an empty column gives one empty entry.
        /// </summary>
        public static bool GetCodeValuesAllowed(string specifiedCodeValues, out List<string> codeValues)
        {
            codeValues = new List<string>();
            var codeValuesSplit = specifiedCodeValues.ToLower().Split(',');
            foreach (var c in codeValuesSplit)
            {
                var s = c.Trim();
                // Quotes are stripped between two trims, so spaces inside the quotes, as in " a ",
                // are removed too.
                s = s.Trim('\"');
                s = s.Trim();
                codeValues.Add(s);
            }
            return true;
        }

        /// <summary>
        /// Water types are compared by name, so a different object with the same name is not added
        /// again.
        /// </summary>
        private static void UpdateEcotope(Ecotope ecotope, SurfaceWaterUnit surfaceWaterUnit)
        {
            if (ecotope.WaterTypes.All(wt => wt.Name != surfaceWaterUnit.WFDType.Name))
            {
                ecotope.WaterTypes.Add(surfaceWaterUnit.WFDType);
                Log.DebugFormat(Resources.EcotopeDataImporter_Water_type_is_added_to_ecotope_supported_list,
                    surfaceWaterUnit.WFDType.Name, ecotope.Name);
            }
        }

        /// <summary>
        /// The unit-level DataTypeFish changes only for non-None types, so a None record does not
        /// clear a type set earlier. The definition's own type is always overwritten. EQR and None
        /// store one value, which a later record replaces; Species adds an entry per species.
        /// </summary>
        private static void SetFishData(
                    EcotopeData ecotopeData,
                    EcotopeDataDefinition ecotopeDataDefinition,
                    EcotopeDataDefinitionDataType type,
                    string species,
                    float value,
                    string code,
                    string codeValue)
        {
            if (type != EcotopeDataDefinitionDataType.None)
            {
                ecotopeData.DataTypeFish = type;
            }
            ecotopeDataDefinition.Fish.Type = type;
            switch (type)
            {
                case EcotopeDataDefinitionDataType.EQR:
                    ecotopeDataDefinition.Fish.Value = value;
                    break;
                case EcotopeDataDefinitionDataType.Species:
                    ecotopeDataDefinition.Fish.AddSpeciesData(species, value, code, codeValue);
                    break;
                case EcotopeDataDefinitionDataType.None:
                    ecotopeDataDefinition.Fish.Value = value;
                    break;
            }
        }

        /// <summary>
        /// Same pattern as SetFishData, except that type Value stores the value under the species
        /// key in the abundance Data collection.
        /// </summary>
        private static void SetAbundanceData(
                    EcotopeData ecotopeData,
                    EcotopeDataDefinition ecotopeDataDefinition,
                    EcotopeDataDefinitionDataType type,
                    string species,
                    float value)
        {
            if (type != EcotopeDataDefinitionDataType.None)
            {
                ecotopeData.DataTypeAbundance = type;
            }
            ecotopeDataDefinition.Abundance.Type = type;
            switch (type)
            {
                case EcotopeDataDefinitionDataType.EQR:
                    ecotopeDataDefinition.Abundance.Value = value;
                    break;
                case EcotopeDataDefinitionDataType.Value:
                    ecotopeDataDefinition.Abundance.Data[species] = value;
                    break;
                case EcotopeDataDefinitionDataType.None:
                    ecotopeDataDefinition.Abundance.Value = value;
                    break;
            }
        }

        /// <summary>
        /// Only None and EQR reach here, as GetMetricType allows no other type for phytobenthos,
        /// and both store the single value; an empty value arrives as NaN.
        /// </summary>
        private static void SetPhytobentosData(
                    EcotopeData ecotopeData,
                    EcotopeDataDefinition ecotopeDataDefinition,
                    EcotopeDataDefinitionDataType type,
                    float value)
        {
            if (type != EcotopeDataDefinitionDataType.None)
            {
                ecotopeData.DataTypePhytobenthos = type;
            }
            ecotopeDataDefinition.Phytobenthos.Type = type;
            ecotopeDataDefinition.Phytobenthos.Value = value;
        }

        /// <summary>
        /// Same pattern as SetFishData, applied to the macrophytes part of the definition and the
        /// unit's DataTypeMacrophytes.
        /// </summary>
        private static void SetMacrophytesData(
                    EcotopeData ecotopeData,
                    EcotopeDataDefinition ecotopeDataDefinition,
                    EcotopeDataDefinitionDataType type,
                    string species,
                    float value,
                    string code,
                    string codeValue)
        {
            if (type != EcotopeDataDefinitionDataType.None)
            {
                ecotopeData.DataTypeMacrophytes = type;
            }
            ecotopeDataDefinition.Macrophytes.Type = type;
            switch (type)
            {
                case EcotopeDataDefinitionDataType.EQR:
                    ecotopeDataDefinition.Macrophytes.Value = value;
                    break;
                case EcotopeDataDefinitionDataType.Species:
                    ecotopeDataDefinition.Macrophytes.AddSpeciesData(species, value, code, codeValue);
                    break;
                case EcotopeDataDefinitionDataType.None:
                    ecotopeDataDefinition.Macrophytes.Value = value;
                    break;
            }
        }

        /// <summary>
        /// Like phytobenthos, only None or EQR can arrive, and both store the single value.
        /// </summary>
        private static void SetBenthicInvertebratesData(
                    EcotopeData ecotopeData,
                    EcotopeDataDefinition ecotopeDataDefinition,
                    EcotopeDataDefinitionDataType type,
                    float value)
        {
            if (type != EcotopeDataDefinitionDataType.None)
            {
                ecotopeData.DataTypeBenthicInvertebrates = type;
            }
            ecotopeDataDefinition.BenthicInvertebrates.Type = type;
            ecotopeDataDefinition.BenthicInvertebrates.Value = value;
        }

        /// <summary>
        /// Accepts lines of 7 or 9 fields, without or with CODE and CODEVALUE; any other count, 8
        /// included, is logged and the line is dropped. Fields are stored untrimmed, and
        /// normalising is left to the Get* parsers.
        /// </summary>
        private static void AddImportedEcotopeDataRecord(IList list, string[] args)
        {

            if (args.Length != 7 && args.Length != 9)
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_CheckLength_Number_of_arguments_0_is_incorrect_Expected_1_or_2_arguments, args.Length, 7, 9);
                return;
            }

            var item = new ImportedEcotopeData();
            item.SwuId = args[(int)EcotopeDataImportConstants.SwuIdNo];
            item.EcotopeId = args[(int)EcotopeDataImportConstants.EcotopeIdNo];
            item.Metric = args[(int)EcotopeDataImportConstants.MetricNo];
            item.SubMetric = args[(int)EcotopeDataImportConstants.SubMetricNo];
            item.Type = args[(int)EcotopeDataImportConstants.TypeNo];
            item.Species = args[(int)EcotopeDataImportConstants.SpeciesNo];
            item.Value = args[(int)EcotopeDataImportConstants.ValueNo];
            // On 7-field lines Code and CodeValue are not set here; GetCode and GetCodeValue turn
            // a null into an empty string.
            if (args.Length == 9)
            {
                item.Code = args[(int)EcotopeDataImportConstants.CodeNo];
                item.CodeValue = args[(int)EcotopeDataImportConstants.CodeValueNo];
            }
            list.Add(item);
        }

        /// <summary>
        /// Case and surrounding whitespace are ignored, but the columns must appear in this order,
        /// separated by semicolons with no spaces.
        /// </summary>
        public static bool CheckEcotopeDataHeader(string header)
        {
            header = header.ToUpper().Trim();
            if ( (header != "NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE") &&
                 (header != "NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE;CODE;CODEVALUE") )
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_CheckHeader_Import_of_ecotope_data_skipped_because_file_does_not_contain_a_correct_header_0_or_1_,
                    "NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE",
                    "NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE;CODE;CODEVALUE");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses each raw rule line with the same metric, submetric and type parsers as the data
        /// records, with datacheck true for the log wording. A line failing any step is logged and
        /// skipped, so the result may be empty.
        /// </summary>
        public static List<DataCheckEcotopeData> ReadDataCheckFile(string fileName)
        {
            var dataCheckRules = new List<DataCheckEcotopeData>();

            var dataCheckRecordEcotopeData = ImporterHelper.ReadCsvFile<DataCheckRecordEcotopeData>(fileName, AddDataCheckEcotopeDataRecord, Log, true, CheckDataCheckEcotopeDataHeader);
            
            foreach (var record in dataCheckRecordEcotopeData)
            {
                String waterType;

                EcotopeDataMetricType metric;
                EcotopeDataSubMetricType subMetric;
                EcotopeDataDefinitionDataType type;
                ParameterAllowedOption parameterOption;
                string parameter;
                ValueAllowedOption valueOption;
                CodeAllowedOption codeOption;
                string code;
                List<string> codeValues;

                if (GetWaterType(record.WaterType, out waterType)                                                   &&
                    GetMetric(true, record.Metric, out metric)                                                     &&
                    GetSubMetric(true, record.SubMetric, metric, out subMetric)                                    &&
                    GetMetricType(true, record.Type, metric, subMetric, out type)                                  &&
                    GetParameterAllowed(record.ParameterAllowed, out parameterOption, out parameter)              &&
                    GetValueAllowed(record.ValueAllowed, out valueOption)                                          &&
                    GetCodeAllowed(record.CodeAllowed, out codeOption, out code)                                   &&
                    GetCodeValuesAllowed(record.CodeValueAllowed, out codeValues)
                    )
                {
                    var dataCheckEcotopeData = new DataCheckEcotopeData();
                    dataCheckEcotopeData.WaterType = waterType;
                    dataCheckEcotopeData.Metric = metric;
                    dataCheckEcotopeData.SubMetric = subMetric;
                    dataCheckEcotopeData.Type = type;
                    dataCheckEcotopeData.ParameterAllowed = parameter;
                    dataCheckEcotopeData.ParameterAllowedOption = parameterOption;
                    dataCheckEcotopeData.ValueAllowedOption = valueOption;
                    dataCheckEcotopeData.CodeAllowedOption = codeOption;
                    dataCheckEcotopeData.CodeAllowed = code;
                    dataCheckEcotopeData.CodeValuesAllowed = codeValues;

                    dataCheckRules.Add(dataCheckEcotopeData);
                }
            }
            return dataCheckRules;
        }

        /// <summary>
        /// A rule line must have exactly 8 fields; other lines are logged and dropped before
        /// parsing.
        /// </summary>
        private static void AddDataCheckEcotopeDataRecord(IList list, string[] args)
        {
            if (args.Length != 8)
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_AddDataCheckEcotopeDataRecord_A_line_in_the_data_check_file_for_ecotope_data_is_ignored_because_the_number_of_arguments___0___is_incorrect__expected__1__arguments_, args.Length, 8);
                return;
            }

            var item = new DataCheckRecordEcotopeData();
            item.WaterType = args[(int)DataCheckRecordEcotopeDataConstants.WaterTypeNo];
            item.Metric = args[(int)DataCheckRecordEcotopeDataConstants.MetricNo];
            item.SubMetric = args[(int)DataCheckRecordEcotopeDataConstants.SubMetricNo];
            item.Type = args[(int)DataCheckRecordEcotopeDataConstants.TypeNo];
            item.ParameterAllowed = args[(int)DataCheckRecordEcotopeDataConstants.ParameterAllowedNo];
            item.ValueAllowed = args[(int)DataCheckRecordEcotopeDataConstants.ValueAllowedNo];
            item.CodeAllowed = args[(int)DataCheckRecordEcotopeDataConstants.CodeAllowedNo];
            item.CodeValueAllowed = args[(int)DataCheckRecordEcotopeDataConstants.CodeValueAllowedNo];

            list.Add(item);
        }

        /// <summary>
        /// The only accepted header, compared after uppercasing and trimming; the first column,
        /// METRICTYPE, holds the water type.
        /// </summary>
        public static bool CheckDataCheckEcotopeDataHeader(string header)
        {
            header = header.ToUpper().Trim();
            if (header != "METRICTYPE;METRIC;SUBMETRIC;TYPE;PARAMETER_ALLOWED;VALUE_ALLOWED;CODE_ALLOWED;CODEVALUE_ALLOWED")
            {
                Log.ErrorFormat(Resources.EcotopeDataImporter_CheckDataCheckEcotopeDataHeader_Import_of_ecotope_data_skipped_because_the_required_data_check_file_does_not_contain_a_correct_header____0___,
                    "METRICTYPE;METRIC;SUBMETRIC;TYPE;PARAMETER_ALLOWED;VALUE_ALLOWED;CODE_ALLOWED;CODEVALUE_ALLOWED");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the target directory first, because File.Copy does not create it, and overwrites
        /// any existing copy. The source is the Ecology\DataCheck folder beside this assembly.
        /// directory must end with a separator, since the file name is appended by concatenation.
        /// </summary>
        public static void CopyDataCheckFile(string directory)
        {
            FileUtils.CreateDirectoryIfNotExists(directory, true);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(EcotopeDataImporter).Assembly.Location), "Ecology", "DataCheck", "DataCheckEcotopeData.csv"),
                        directory + "DataCheckEcotopeData.csv", true);

        }
    }
}
