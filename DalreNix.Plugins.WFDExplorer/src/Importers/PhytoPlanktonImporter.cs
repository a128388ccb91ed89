/*
 * Reads phytoplankton records from a CSV file and writes their nitrogen, phosphorus, quantile and,
 * where the water type needs it, transparency values into the ecotope data of matching surface
 * water units, with one definition per year. Import reads the rows through
 * ImporterHelper.ReadCsvFile. AddImportedPhytoPlanktonRecord turns each row into an
 * ImportedPhytoPlankton, using PhytoPlanktonConstants for the column order. Each record then goes
 * through a chain of Get validators; each validator logs an error and returns false on bad input,
 * and the record is skipped without stopping the import. Valid records update the definition for
 * their year or add a new one, while a percentage progress callback is advanced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using EnumDescriptionAttributeTypeConverter = ObraZo.Utils.EnumDescriptionAttributeTypeConverter;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// Import phytoplankton (chlorophyll) values per ecotope and year for a given network and ecotope id's from a csv-file.<br/>
    /// In the csv-file the values are declared as:<br/>
    /// SWU | Transparency | Q | N [microgram/l] | Phosphorus [microgram/l] | year<br/>
    /// 0 | high | 75 | 127.2 | 8.7 | 2008<br/>
    /// 0 | low | 75 | 127.2 | 8.7 | 2008<br/>
    /// 1 | n/a | 90 | 88.7 | 24.9 | 2011<br/>
    /// </summary>
    public static class PhytoPlanktonImporter
    {
        /// <summary>
        /// This logger is shared by every validator and is passed to ImporterHelper, so read
        /// errors, column-count errors and value errors all go to one log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(PhytoPlanktonImporter));

        /// <summary>
        /// Import phytoplankton values per ecotope and year for a given network and ecotope id's from a CSV-file
        /// </summary>
        /// <param name="filepath">filepath the path of the CSV-file which contains the import configuration</param>
        /// <param name="network">network the links, surface water units and their ecotopes in which the phytoplankton values will be imported</param>
        /// <param name="setProgress">setProgress the progress update callback</param>
        /// <exception cref="ArgumentNullException">Thrown when the network is not set</exception>
        public static void Import(string filepath, IWFDNetwork network, Action<int> setProgress = null)
        {
            // The network is checked before the CSV file is read, so a missing network fails
            // without touching the file.
            if (network == null)
            {
                throw new ArgumentNullException("network", Resources.EcotopeAreaImporter_ImportEcotopeAreas_Network_must_be_defined_);
            }
            // Reports 0 percent before reading starts.
            SetProgress(setProgress, 0);

            // in this list are the phytoplankton records
            IList<ImportedPhytoPlankton> phytoPlanktons = ImporterHelper.ReadCsvFile<ImportedPhytoPlankton>(filepath, AddImportedPhytoPlanktonRecord, Log);

            // Counts every record, including any that later fail validation, so progress is a
            // share of all rows read.
            int phytoPlanktonsCount = phytoPlanktons.Count;
            int phytoPlanktonsIndex = 0;

            // These locals are passed by ref and keep their last value between records. When a
            // record passes the whole chain, every value the setters read has been written for
            // that record. Transparency is the exception, but it is only read for transparency
            // water types, and for those GetTransparency always sets it.
            SurfaceWaterUnit surfaceWaterUnit = null;
            PhytoPlanktonQuantileType quantile = PhytoPlanktonQuantileType.Q75;
            PhytoPlanktonTransparencyType transparency = PhytoPlanktonTransparencyType.Low;
            float nitrate = float.NaN;
            float phosphorus = float.NaN;
            int year = 1;

            foreach (ImportedPhytoPlankton phytoPlankton in phytoPlanktons)
            {
                // Incremented before validation, so skipped records still count. For example, with
                // 4 records where only the third is valid, progress jumps to 3/4, which is 75
                // percent.
                phytoPlanktonsIndex++;

                // The && chain short-circuits, so GetSurfaceWaterUnit must come first:
                // surfaceWaterUnit.WFDType is only read once a unit has been found. Only the first
                // failing check of a record is logged.
                if (GetSurfaceWaterUnit(phytoPlankton.SwuId, ref surfaceWaterUnit, network) &&
                    GetTransparency(phytoPlankton.TransparencyType, ref transparency, surfaceWaterUnit.WFDType) &&
                    GetQuantile(phytoPlankton.QuantileType, ref quantile) && GetNitrate(phytoPlankton.N, ref nitrate) &&
                    GetPhosphorus(phytoPlankton.P, ref phosphorus) && GetYear(phytoPlankton.Year, ref year))
                {
                    // values are set for chlorophyll and chlorophyll with transparency water type
                    // ecotopeData can be cast to ecotopeData because this is the only EcotopeData implementation for now
                    var ecotopeData = (EcotopeData)surfaceWaterUnit.EcologicalData;
                    // GetSurfaceWaterUnit has already accepted only these two water types, so one
                    // of these branches handles every record that reaches this point.
                    if (surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyll)
                    {
                        SetPhytoPlanktonDefinition(year, phosphorus, nitrate, quantile, ecotopeData);
                    }
                    else if (surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyllTransparency)
                    {
                        SetPhytoPlanktonDefinitionTransparency(nitrate, year, transparency, phosphorus, quantile, ecotopeData);
                    }

                    // Progress is only reported for records that pass validation.
                    SetProgress(setProgress, (float)phytoPlanktonsIndex / (float)phytoPlanktonsCount);
                }
            }
            // Reports 100 percent after the last record.
            SetProgress(setProgress, 1);
        }

        /// <summary>
        /// Sets the ref unit on failure too (to null or to a unit that was rejected), but Import
        /// only uses it when this returns true.
        /// </summary>
        private static bool GetSurfaceWaterUnit(string specifiedSwuId, ref SurfaceWaterUnit surfaceWaterUnit, IWFDNetwork network)
        {
            if (string.IsNullOrEmpty(specifiedSwuId))
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetSurfaceWaterUnit_No_surface_water_unit_specified);
                return false;
            }

            // Matches the unit Name with a case-sensitive, ordinal == comparison; if several units
            // share the name, the first one is used.
            surfaceWaterUnit = network.SurfaceWaterUnits.FirstOrDefault(swu => swu.Name == specifiedSwuId);
            if (surfaceWaterUnit == null)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetSurfaceWaterUnit_Surface_water_unit_does_not_exist, specifiedSwuId);
                return false;
            }
            // Phytoplankton values are only stored on units whose ecology is calculated with
            // ecotopes.
            if (surfaceWaterUnit.EcologyCalculationMethod != EcologyCalculationMethod.Ecotopes)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetSurfaceWaterUnit_Surface_water_unit_not_ecotopes, specifiedSwuId);
                return false;
            }
            if (!(surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyll) &&
                !(surfaceWaterUnit.WFDType is EcotopeWaterTypeChlorophyllTransparency))
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetSurfaceWaterUnit_Surface_water_unit_does_not_support_phytoplankton, specifiedSwuId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Transparency is only required for transparency water types. For other types any text,
        /// including an empty one, is accepted and the ref value is left unchanged.
        /// </summary>
        private static bool GetTransparency(string transparencyType, ref PhytoPlanktonTransparencyType transparency, IWaterType waterType)
        {
            if (waterType is EcotopeWaterTypeChlorophyllTransparency)
            {
                if (string.IsNullOrEmpty(transparencyType))
                {
                    Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetTransparency_No_transparency_specified);
                    return false;
                }
                // The text is compared case-insensitively with the description text that
                // GetEnumDescription returns, not with the enum member name.
                if (transparencyType.Equals(PhytoPlanktonTransparencyType.High.GetEnumDescription(),
                                            StringComparison.OrdinalIgnoreCase))
                {
                    transparency = PhytoPlanktonTransparencyType.High;
                    return true;
                }
                if (transparencyType.Equals(PhytoPlanktonTransparencyType.Low.GetEnumDescription(),
                                            StringComparison.OrdinalIgnoreCase))
                {
                    transparency = PhytoPlanktonTransparencyType.Low;
                    return true;
                }
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetTransparency_Invalid_transparency_specified, transparencyType);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike transparency, a quantile is required for every water type; only the descriptions
        /// of Q90 and Q75 are accepted.
        /// </summary>
        private static bool GetQuantile(string quantileType, ref PhytoPlanktonQuantileType quantile)
        {
            if (string.IsNullOrEmpty(quantileType))
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetQuantile_No_quantile_specified);
                return false;
            }
            if (quantileType.Equals(PhytoPlanktonQuantileType.Q90.GetEnumDescription(), StringComparison.OrdinalIgnoreCase))
            {
                quantile = PhytoPlanktonQuantileType.Q90;
                return true;
            }
            if (quantileType.Equals(PhytoPlanktonQuantileType.Q75.GetEnumDescription(), StringComparison.OrdinalIgnoreCase))
            {
                quantile = PhytoPlanktonQuantileType.Q75;
                return true;
            }
            Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetQuantile_Invalid_quantile_specified, quantileType);
            return false;
        }

        private static bool GetNitrate(string specifiedNitrate, ref float nitrate)
        {
            // An empty value is accepted and stored as NaN, so a missing N clears any earlier
            // value when the record is saved.
            if (string.IsNullOrEmpty(specifiedNitrate))
            {
                nitrate = float.NaN;
                return true;
            }

            float value;
            // Parses with the en-US number format and NumberStyles.Float, which allows no
            // thousands separators: "127.2" parses on any machine culture, while "127,2" fails and
            // is logged.
            if (!float.TryParse(specifiedNitrate, NumberStyles.Float, new CultureInfo("en-US", false).NumberFormat, out value))
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetNitrate_Nitrate_no_number, specifiedNitrate);
                return false;
            }
            // Negative values are rejected; zero is allowed.
            if (value < 0)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetNitrate_Negative_nitrate_specified, value);
                return false;
            }

            nitrate = value;
            return true;
        }

        private static bool GetPhosphorus(string specifiedPhosphorus, ref float phosphorus)
        {
            // Follows the same rules as GetNitrate: empty becomes NaN, the en-US format is
            // required, and values must not be negative.
            if (string.IsNullOrEmpty(specifiedPhosphorus))
            {
                phosphorus = float.NaN;
                return true;
            }

            float value;
            if (!float.TryParse(specifiedPhosphorus, NumberStyles.Float, new CultureInfo("en-US", false).NumberFormat, out value))
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetPhosphorus_Phosphorus_no_number_specified, specifiedPhosphorus);
                return false;
            }
            if (value < 0)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetPhosphorus_Negative_phosphorus_specified, value);
                return false;
            }

            phosphorus = value;
            return true;
        }

        private static bool GetYear(int specifiedYear, ref int year)
        {
            // Only int.MinValue satisfies this test, and it is reported with its own invalid-year
            // message, apart from the negative check below.
            if (specifiedYear <= int.MinValue)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetYear_Invalid_year_specified);
                return false;
            }
            // Year 0 is rejected along with negatives; for example, 2008 passes and 0 does not.
            if (specifiedYear <= 0)
            {
                Log.ErrorFormat(Resources.PhytoPlanktonImporter_GetYear_Negative_year_specified, specifiedYear);
                return false;
            }

            year = specifiedYear;
            return true;
        }

        private static void SetPhytoPlanktonDefinition(int year, float phosphorus, float nitrate, PhytoPlanktonQuantileType quantile, EcotopeData ecotopeData)
        {
            // The quantile is stored on the whole ecotope data rather than per year, so the last
            // valid record for a unit decides it for all of that unit's years.
            ecotopeData.PhytoPlanktonQuantileType = quantile;
            // SingleOrDefault expects at most one definition per year. The add branch keeps that
            // rule by adding only when no definition exists, so a later row with the same unit and
            // year overwrites N and P from the earlier row.
            PhytoPlanktonDefinition phytoPlanktonDefinition = ecotopeData.PhytoPlanktonDefinitions.SingleOrDefault(ppd => ppd.Year == year);

            if (phytoPlanktonDefinition == null)
            {
                ecotopeData.PhytoPlanktonDefinitions.Add(new PhytoPlanktonDefinition
                {
                    N = nitrate,
                    P = phosphorus,
                    Year = year
                });
            }
            else
            {
                phytoPlanktonDefinition.N = nitrate;
                phytoPlanktonDefinition.P = phosphorus;
            }
        }

        private static void SetPhytoPlanktonDefinitionTransparency(float nitrate, int year, PhytoPlanktonTransparencyType transparency, float phosphorus, PhytoPlanktonQuantileType quantile, EcotopeData ecotopeData)
        {
            ecotopeData.PhytoPlanktonQuantileType = quantile;
            // An existing definition for the year is cast to the transparency subtype. When there
            // is none, the cast of null stays null, and the add branch below creates a
            // transparency definition.
            var phytoPlanktonDefinition = (PhytoPlanktonDefinitionTransparency)ecotopeData.PhytoPlanktonDefinitions.SingleOrDefault(ppd => ppd.Year == year);

            if (phytoPlanktonDefinition == null)
            {
                ecotopeData.PhytoPlanktonDefinitions.Add(new PhytoPlanktonDefinitionTransparency
                {
                    N = nitrate,
                    P = phosphorus,
                    Year = year,
                    TransparencyType = transparency
                });
            }
            else
            {
                phytoPlanktonDefinition.N = nitrate;
                phytoPlanktonDefinition.P = phosphorus;
                // Transparency is overwritten together with N and P, so the last row for a unit
                // and year determines all three values.
                phytoPlanktonDefinition.TransparencyType = transparency;
            }
        }

        private static void SetProgress(Action<int> setProgress, float value)
        {
            // Does nothing when no callback is given or the fraction is outside 0..1.
            if (setProgress == null || value < 0 || value > 1)
            {
                return;
            }
            // Scales the fraction to a percentage by truncation; for example, 2/3 gives 66.
            setProgress((int)(value * 100)); // update progress bar
        }

        private static void AddImportedPhytoPlanktonRecord(IList list, string[] args)
        {
            // Rows that ImporterHelper.CheckEnumLength rejects against PhytoPlanktonConstants are
            // dropped without adding a record.
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(PhytoPlanktonConstants), Log))
            {
                return;
            }

            // Fields are kept as raw strings except Year, which ImporterHelper.StringToInteger
            // converts. N and P are parsed later, so number errors are logged when each record is
            // validated.
            list.Add(new ImportedPhytoPlankton
                         {
                             SwuId = args[(int) PhytoPlanktonConstants.SwuIdNo],
                             TransparencyType = args[(int) PhytoPlanktonConstants.TransparencyTypeNo],
                             QuantileType = args[(int) PhytoPlanktonConstants.QuantileTypeNo],
                             N = args[(int) PhytoPlanktonConstants.NNo],
                             P = args[(int) PhytoPlanktonConstants.PNo],
                             Year = ImporterHelper.StringToInteger(args[(int) PhytoPlanktonConstants.YearNo])
                         });
        }

        /// <summary>
        /// The zero-based order of the members gives the CSV column index (SwuIdNo is 0 and YearNo
        /// is 5), matching the header order in the class summary. Reordering the members changes
        /// which column is read into each field.
        /// </summary>
        private enum PhytoPlanktonConstants
        {
            SwuIdNo,
            TransparencyTypeNo,
            QuantileTypeNo,
            NNo,
            PNo,
            YearNo
        }
    }
}
