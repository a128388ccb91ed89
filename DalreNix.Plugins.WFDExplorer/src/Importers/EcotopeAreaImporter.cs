/*
 * Imports ecotope areas from a CSV file whose header lists its columns separated by semicolons.
 * ReadCsvFile is given CheckHeader to accept the header and AddImportedEcotopeAreaRecord to turn
 * each row into an ImportedEcotopeArea. Each record is then applied to the network. The row's
 * surface water unit is looked up and each field is checked by a Get* method that logs and returns
 * false on bad input. The ecotope is found or created in the shared list. Finally, an area
 * definition keyed by ecotope and year is added to, or overwritten on, the unit's EcotopeData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public static class EcotopeAreaImporter
    {
        /// <summary>
        /// Zero-based positions of the five base columns; YearNo + 1 = 5 is the base column count.
        /// </summary>
        private enum EcotopeAreaImportConstants
        {
            SwuIdNo,
            EcotopeIdNo,
            EcotopeNameNo,
            AreaNo,
            YearNo
        }

        /// <summary>
        /// Positions of the optional columns, counted from the first column after Year, so
        /// MetricType, AType and Zone sit at indexes 5, 6 and 7.
        /// </summary>
        private enum EcotopeAreaImportExtendedConstants
        {
            MetricTypeNo,
            ATypeNo,
            ZoneNo
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof (EcotopeAreaImporter));

        /// <summary>
        /// Throws ArgumentNullException for a null network or ecotopes. It adds to the ecotopes
        /// list, changes existing ecotopes, and writes into the EcologicalData of matched units.
        /// Rows that fail a check are logged and skipped, not fatal.
        /// </summary>
        public static void ImportEcotopeAreas(string filePath,
                                              IWFDNetwork network,
                                              IEventedList<Ecotope> ecotopes,
                                              Action<int> setProgress = null)
        {
            if (network == null)
            {
                throw new ArgumentNullException("network", Properties.Resources.EcotopeAreaImporter_ImportEcotopeAreas_Network_must_be_defined_);
            }
            if (ecotopes == null)
            {
                throw new ArgumentNullException("ecotopes", Properties.Resources.EcotopeAreaImporter_ImportEcotopeAreas_List_of_ecotopes_must_be_defined_);
            }

            SetProgress(setProgress, 0);
            // Rows whose column count is wrong are dropped inside AddImportedEcotopeAreaRecord, so
            // areaCount counts only rows that were parsed.
            var areas = ImporterHelper.ReadCsvFile<ImportedEcotopeArea>(filePath, AddImportedEcotopeAreaRecord, Log, true, CheckHeader);

            int areaCount = areas.Count;
            int currentArea = 0;

            // These locals are reused across rows. A row only reaches the body after the whole
            // chain below has rewritten every one of them, so values left by an earlier row are
            // never used.
            SurfaceWaterUnit surfaceWaterUnit = null;
            string ecotopeId = "";
            string ecotopeName = "";
            float area = 0;
            int year = 1;
            string metricType = "";
            string aType = "";
            string zone = "";

            foreach (ImportedEcotopeArea areaInfo in areas)
            {
                currentArea++;

                // Order matters. GetSurfaceWaterUnit must succeed first because GetMetricType
                // reads surfaceWaterUnit.WFDTypeName. The && chain stops at the first failing
                // check, and that row is skipped.
                if (GetSurfaceWaterUnit(areaInfo.SwuId, ref surfaceWaterUnit, network) &&
                    GetEcotopeId(areaInfo.EcotopeId, ref ecotopeId) &&
                    GetEcotopeLongName(areaInfo.EcotopeName, ref ecotopeName) &&
                    GetArea(areaInfo.Area, ref area) &&
                    GetYear(areaInfo.Year, ref year) &&
                    GetMetricType(areaInfo.MetricType, surfaceWaterUnit.WFDTypeName, ref metricType) &&
                    GetAType(areaInfo.AType, ref aType) &&
                    GetZone(areaInfo.Zone, ref zone))
                {
                    // create ecotope if it does not exist
                    var ecotope = ecotopes.FirstOrDefault(e => e.Name == ecotopeId);
                    // Ecotopes are matched by Name against the file's ecotope id with ordinal,
                    // case-sensitive string equality.
                    if (ecotope == null)
                    {
                        ecotope = AddToEcotopeList(ecotopes, ecotopeId, ecotopeName, surfaceWaterUnit);
                    }
                    else
                    {
                        // An existing ecotope keeps its long name when the row's name is empty,
                        // and gains the unit's water type if it lacks it.
                        UpdateEcotope(ecotope, surfaceWaterUnit, ecotopeName);
                    }

                    // we add our ecotopeareas on the swu's
                    var ecologicalData = (EcotopeData)surfaceWaterUnit.EcologicalData;
                    // The lookup key is the ecotope object together with the year. A later row for
                    // the same unit, ecotope and year overwrites the earlier one, so the last row
                    // wins.
                    var ecotopeAreaDefinition = ecologicalData.EcotopeAreaDefinitions.FirstOrDefault(
                        ed => ed.Ecotope == ecotope &&
                              ed.Year == year);
                    if (ecotopeAreaDefinition == null)
                    {
                        // there was nothing defined for this ecotope in this year
                        ecologicalData.EcotopeAreaDefinitions.Add(new EcotopeAreaDefinition
                                                                      {
                                                                          Ecotope = ecotope,
                                                                          Area = area,
                                                                          Year = year,
                                                                          MetricType = metricType,
                                                                          AType = aType,
                                                                          Zone = zone
                                                                      });
                    }
                    else
                    {
                        // overwrite area definition
                        ecotopeAreaDefinition.Area = area;
                        // Ecotope and Year form the key and are left unchanged; only the value
                        // fields are replaced.
                        ecotopeAreaDefinition.MetricType = metricType;
                        ecotopeAreaDefinition.AType = aType;
                        ecotopeAreaDefinition.Zone = zone;
                    }

                    // Example: the third row out of four gives 3 / 4 = 0.75, reported as 75. Rows
                    // that fail a check report no progress.
                    SetProgress(setProgress, ((float)currentArea / (float)areaCount));
                }
            }
            // 100 is reported even when the file had no rows or every row failed. With no rows the
            // loop never runs, so areaCount is never used as a divisor.
            SetProgress(setProgress, 1);
        }

        /// <summary>
        /// Turns a fraction into a whole percentage by truncation, so 0.999 becomes 99. A null
        /// callback, or a value below 0 or above 1, is ignored.
        /// </summary>
        private static void SetProgress(Action<int> setProgress, float value)
        {
            if (setProgress == null || value < 0.0f || value > 1.0f)
            {
                return;
            }

            setProgress((int)(value * 100f));
        }

        private static void UpdateEcotope(Ecotope ecotope,
                                          SurfaceWaterUnit surfaceWaterUnit,
                                          string newName)
        {
            if (!string.IsNullOrEmpty(newName))
            {
                ecotope.LongName = newName;
            }

            UpdateEcotopeWaterTypes(ecotope, surfaceWaterUnit);
        }

        /// <summary>
        /// Membership is tested by water type name, so a different object with the same name is not
        /// added twice. AddToEcotopeList passes true because it logs its own message for the new
        /// ecotope.
        /// </summary>
        private static void UpdateEcotopeWaterTypes(Ecotope ecotope, SurfaceWaterUnit surfaceWaterUnit, bool skipwarning = false)
        {
            if (ecotope.WaterTypes.All(wt => wt.Name != surfaceWaterUnit.WFDType.Name))
            {
                ecotope.WaterTypes.Add(surfaceWaterUnit.WFDType);
                if (!skipwarning)
                {
                    Log.DebugFormat(Properties.Resources.EcotopeAreaImporter_UpdateEcotopeWaterTypes_Add_New_WaterType, surfaceWaterUnit.WFDType.Name, ecotope.Name);
                }
            }
        }

        /// <summary>
        /// Creates the ecotope with the file's id as Name, then adds it to the shared list before
        /// setting its water types.
        /// </summary>
        private static Ecotope AddToEcotopeList(IEventedList<Ecotope> ecotopes,
                                                string ecotopeId,
                                                string ecotopeName,
                                                SurfaceWaterUnit surfaceWaterUnit)
        {
            var ecotope = new Ecotope
                              {
                                  Name = ecotopeId,
                                  LongName = ecotopeName
                              };

            ecotopes.Add(ecotope);

            UpdateEcotopeWaterTypes(ecotope, surfaceWaterUnit, true);
            Log.DebugFormat(Properties.Resources.EcotopeAreaImporter_Add_New_Ecotope, ecotopeId, ecotopeName);

            return ecotope;
        }

        /// <summary>
        /// Rejects zero and negative years. There is no upper bound.
        /// </summary>
        private static bool GetYear(int specifiedYear,
                                    ref int year)
        {
            if ((specifiedYear <= 0))
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetYear_Invalid_Year_Specified);
                return false;
            }

            year = specifiedYear;
            return true;
        }

        /// <summary>
        /// NaN and negative areas are rejected with separate messages. Zero is accepted.
        /// </summary>
        private static bool GetArea(float specifiedArea,
                                    ref float area)
        {
            if (float.IsNaN(specifiedArea))
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_Invalid_Area_Specified);
                return false;
            }

            if ((specifiedArea < 0))
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetArea_Negative_Area_Specified);
                return false;
            }

            area = specifiedArea;
            return true;
        }

        /// <summary>
        /// Always succeeds, passing null or empty names through. For a new ecotope this becomes
        /// LongName; for an existing one UpdateEcotope ignores an empty value.
        /// </summary>
        private static bool GetEcotopeLongName(string specifiedEcotopeName,
                                               ref string ecotopeName)
        {

            // the ecotopeName does not have to be defined
            ecotopeName = specifiedEcotopeName;

            return true;
        }

        private static bool GetEcotopeId(string specifiedEcotopeId,
                                         ref string ecotopeId)
        {

            // A null or empty id fails, because ecotopes are looked up and created by this id.
            if (string.IsNullOrEmpty(specifiedEcotopeId))
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetEcotopeId_Invalid_Ecotope_Id_Specified);
                return false;
            }

            ecotopeId = specifiedEcotopeId;
            return true;
        }

        private static bool GetMetricType(string specifiedMetricType,
                                          string wfdType,
                                          ref string metricType)
        {
            // Always succeeds. A null or empty value takes wfdType, so every stored definition has
            // a metric type whenever the unit's type name is set.
            if (string.IsNullOrEmpty(specifiedMetricType))
            {
                // metrictype is the same as wfdType's name, but can be overwritten.
                metricType = wfdType;
                return true;
            }
            metricType = specifiedMetricType;
            return true;
        }

        private static bool GetAType(string specifiedAType,
                                     ref string aType)
        {

            // Null becomes an empty string, so stored definitions never hold null here.
            if (string.IsNullOrEmpty(specifiedAType))
            {
                aType = "";
                return true;
            }

            aType = specifiedAType;
            return true;
        }

        private static bool GetZone(string specifiedZone,
                                    ref string aZone)
        {

            // Null becomes an empty string, as in GetAType.
            if (string.IsNullOrEmpty(specifiedZone))
            {
                aZone = "";
                return true;
            }

            aZone = specifiedZone;
            return true;
        }

        /// <summary>
        /// Three checks: the id must be non-empty, must match a unit name ignoring case under the
        /// invariant culture, and that unit must use the Ecotopes calculation method. The ref
        /// argument is overwritten even when a later check fails, but the row is then skipped.
        /// </summary>
        private static bool GetSurfaceWaterUnit(string swuId,
                                               ref SurfaceWaterUnit surfaceWaterUnit,
                                               IWFDNetwork network)
        {
            if (string.IsNullOrEmpty(swuId))
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetSurfaceWaterUnit_Surface_Water_Unit_Not_Specified);
                return false;
            }

            surfaceWaterUnit = network.SurfaceWaterUnits.FirstOrDefault(n => n.Name.Equals(swuId, StringComparison.InvariantCultureIgnoreCase));

            if (surfaceWaterUnit == null)
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetSurfaceWaterUnit_Surface_Water_Unit_Does_Not_Exist, swuId);
                return false;
            }

            if (surfaceWaterUnit.EcologyCalculationMethod != EcologyCalculationMethod.Ecotopes)
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_GetSurfaceWaterUnit_Surface_Water_Unit_Calculation_Type_Not_Set_Ecotopes,
                                swuId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Row callback for ReadCsvFile. A row with a field count other than 5 or 8 is logged and
        /// not added. The message's expected counts come from the enums: YearNo + 1 = 5 and 5 +
        /// ZoneNo + 1 = 8.
        /// </summary>
        private static void AddImportedEcotopeAreaRecord(IList list, string[] args)
        {
            if (args.Length != 5 && args.Length != 8)
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_CheckLength_Number_of_arguments_0_is_incorrect_Expected_1_or_2_arguments,
                                args.Length,
                                (int)EcotopeAreaImportConstants.YearNo + 1,
                                (int)EcotopeAreaImportConstants.YearNo + 1 + (int)EcotopeAreaImportExtendedConstants.ZoneNo + 1);
                return;
            }

            var importedEcotopeArea = new ImportedEcotopeArea();

            importedEcotopeArea.SwuId = args[(int)EcotopeAreaImportConstants.SwuIdNo];
            importedEcotopeArea.EcotopeId = args[(int)EcotopeAreaImportConstants.EcotopeIdNo];
            importedEcotopeArea.EcotopeName = args[(int)EcotopeAreaImportConstants.EcotopeNameNo];
            // Only conversion happens here; range checks on area and year are left to GetArea and
            // GetYear.
            importedEcotopeArea.Area = ImporterHelper.StringToFloat(args[(int)EcotopeAreaImportConstants.AreaNo]);
            importedEcotopeArea.Year = ImporterHelper.StringToInteger(args[(int)EcotopeAreaImportConstants.YearNo]);

            if (args.Length == 8)
            {
                // Index worked out as YearNo + 1 + MetricTypeNo = 4 + 1 + 0 = 5; ZoneNo gives 4 +
                // 1 + 2 = 7.
                importedEcotopeArea.MetricType = args[(int)EcotopeAreaImportConstants.YearNo + 1 + (int)EcotopeAreaImportExtendedConstants.MetricTypeNo];
                importedEcotopeArea.AType = args[(int)EcotopeAreaImportConstants.YearNo + 1 + (int)EcotopeAreaImportExtendedConstants.ATypeNo];
                importedEcotopeArea.Zone = args[(int)EcotopeAreaImportConstants.YearNo + 1 + (int)EcotopeAreaImportExtendedConstants.ZoneNo];
            }

            list.Add(importedEcotopeArea);
        }

        /// <summary>
        /// Upper-casing and trimming ignore letter case and outer whitespace, so "
        /// nodeid;EcotopeId;Ecotope;Area;Year " passes. Column names must still appear in this
        /// exact order, with no spaces around the semicolons. A mismatch is logged and returns
        /// false.
        /// </summary>
        public static bool CheckHeader(string header)
        {
            header = header.ToUpper().Trim();
            if (header != "NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR" && header != "NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR;METRICTYPE;ATYPE;ZONE")
            {
                Log.ErrorFormat(Properties.Resources.EcotopeAreaImporter_CheckHeader_Ecotope_Areas_file_does_not_contain_the_right_header_0_or_1_,
                                "NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR",
                                "NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR;METRICTYPE;ATYPE;ZONE");
                return false;
            }
            return true;
        }
    }
}
