/*
 * Extension methods on EcologyModel that check surface water unit input before an ecology run.
 * Each problem is logged, and checking carries on to the remaining units, so one call reports
 * every failing unit. Units using the ecotopes method get checks on WFD type O2 and on macrophyte
 * abundance classes, which depend on the model's ecotope method type. Units using regional
 * knowledge rules are checked per applicable control variable, reading the value from an input
 * coverage or the unit's ecological function for the model year. A shared helper tests each such
 * value against the knowledge base.
 */
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public static class EcologyModelValidationExtentions
    {
        /// <summary>
        /// logger
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(EcologyModelValidationExtentions));

        /// <summary>
        /// Returns true only when no ecotope-based unit fails a check. EcologicalData is cast to
        /// EcotopeData, so a unit on this method holding any other data type makes the cast throw.
        /// </summary>
        public static bool ValidateEcotopesData(this EcologyModel ecologyModel)
        {
            var result = true;
            // Deferred query, enumerated twice: once for the O2 loop and again for the main loop.
            var swus =
                ecologyModel.WFDProject.WFDNetwork.SurfaceWaterUnits.Where(
                    swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes);

            //Check O2 is not eco data with species enabled
            var o2Swus = swus.Where(swu => swu.WFDTypeName == "O2");
            foreach (var swu in o2Swus)
            {
                var ecoData = (EcotopeData) swu.EcologicalData;
                // O2 units fail if fish or macrophytes are given as species, or if abundance is
                // given as values.
                if (ecoData.DataTypeFish == EcotopeDataDefinitionDataType.Species ||
                    ecoData.DataTypeMacrophytes == EcotopeDataDefinitionDataType.Species ||
                    ecoData.DataTypeAbundance == EcotopeDataDefinitionDataType.Value)
                {
                    Log.ErrorFormat(Resources.EcologyModelValidationExtentions_ValidateEcotopesData_WFD_type_O2_in_surface_water_unit__0__is_not_supported_by_QBWAT,
                           swu.Name);
                    result = false;
                }
            }

            foreach (var swu in swus)
            {
                var ecoData = (EcotopeData) swu.EcologicalData;

                //Check abundance classes are specified when macrophyte species are given
                if (ecoData.DataTypeMacrophytes == EcotopeDataDefinitionDataType.Species && 
                    ecoData.EcotopeDataDefinitions.Count(def => def.Macrophytes.Data.Arguments[0].Values.Count > 0) > 0)
                {
                    // Reached only when macrophytes are species and at least one definition lists
                    // some species. Metrics2007 needs "ge2" and "ge3" somewhere across all
                    // definitions, not necessarily in the same one.
                    if (ecologyModel.EcotopesMethodType == QbwatRunner.EcotopesMethodType.Metrics2007)
                    {
                        if (ecoData.DataTypeAbundance != EcotopeDataDefinitionDataType.Value)
                        {
                            Log.ErrorFormat(Resources.EcologyModelValidationExtentions_ValidateEcotopesData_ge2_or_ge3_is_not_specified_for_Abundance_in_surface_water_unit__0_,
                                swu.Name);
                            result = false;
                            // Skips the remaining checks for this unit, so only one error is
                            // logged when abundance is not value typed. It uses the same message
                            // as missing ge2 or ge3.
                            continue;
                        }

                        int countge2Specified = ecoData.EcotopeDataDefinitions.Count(def => def.Abundance.Data.Arguments[0].Values.Contains("ge2"));
                        int countge3Specified = ecoData.EcotopeDataDefinitions.Count(def => def.Abundance.Data.Arguments[0].Values.Contains("ge3"));
                        
                        // Example: one definition lists "ge2" and another lists "ge3"; both counts
                        // are 1, so the unit passes.
                        if ((countge2Specified == 0) || (countge3Specified == 0))
                        {
                            Log.ErrorFormat(Resources.EcologyModelValidationExtentions_ValidateEcotopesData_ge2_or_ge3_is_not_specified_for_Abundance_in_surface_water_unit__0_,
                                swu.Name);
                            result = false;
                        }
                    }

                    if (ecologyModel.EcotopesMethodType == QbwatRunner.EcotopesMethodType.Metrics2012)
                    {
                        if (ecoData.DataTypeAbundance != EcotopeDataDefinitionDataType.Value)
                        {
                            Log.ErrorFormat(Resources.EcologyModelValidationExtentions_ValidateEcotopesData_ge2_or_ge3_is_not_specified_for_Abundance_in_surface_water_unit__0_, swu.Name);
                            result = false;
                            continue;
                        }

                        // Metrics2012 is stricter. Each definition whose macrophyte type is not
                        // None must list both "ge2" and "ge3" itself, and each failing ecotope is
                        // logged by name.
                        foreach (EcotopeDataDefinition ecotopeDataDefinition in ecoData.EcotopeDataDefinitions)
                        {
                            if(ecotopeDataDefinition.Macrophytes.Type == EcotopeDataDefinitionDataType.None)
                                continue;
                            bool countge2Specified = ecotopeDataDefinition.Abundance.Data.Arguments[0].Values.Contains("ge2");
                            bool countge3Specified = ecotopeDataDefinition.Abundance.Data.Arguments[0].Values.Contains("ge3");

                            if (!countge2Specified || !countge3Specified)
                            {
                                Log.ErrorFormat(Resources.EcologyModelValidationExtentions_ValidateEcotopesData_ge2_or_ge3_is_not_specified_for_Abundance_in_surface_water_unit_0_ecotope_1_,swu.Name, ecotopeDataDefinition.Ecotope.Name);
                                result = false;
                            }
                        }    
                    } 
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when every control variable the knowledge base gives for a rule-based
        /// unit's WFD type has a valid value. Cast throws if an input coverage is not a
        /// WFDNetworkCoverage.
        /// </summary>
        public static bool ValidateDecisionTreeData(this EcologyModel ecologyModel)
        {
            bool result = true;
            var resultCoverages = ecologyModel.InputCoverages.Cast<WFDNetworkCoverage>();
            var controlVariables = ecologyModel.WFDProject.KnowledgeBaseModel.SupportedControlVariables;
            var domainSwus =
                ecologyModel.WFDProject.WFDNetwork.SurfaceWaterUnits.Where(
                    swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules);
            foreach (DataObjects.Network.Nodes.SurfaceWaterUnit swu in domainSwus)
            {
                var ecoData = (DataObjects.Ecology.DecisionTrees.DecisionTreeData)swu.EcologicalData;
                var ecologicalFunction = ecoData.EcologicalFunction;
                foreach (var controlVariable in controlVariables)
                {
                    IEcologicalVariable variable = controlVariable;
                    // A supported control variable applies to this unit only if it is matched by
                    // name among the variables for the unit's water type.
                    if (ecologyModel.WFDProject.KnowledgeBaseModel.GetControlVariablesForWaterType(swu.WFDType)
                        .FirstOrDefault(cv => cv.Name == variable.Name) != null)
                    {
                        var resultCoverageWithCV =
                            resultCoverages.FirstOrDefault(c => c.WFDVariable.Name == variable.Name);
                        // An input coverage for the variable takes precedence, and a null value in
                        // it counts as valid without logging. Without such a coverage, the value
                        // is read from the unit's ecological function for the model year. Using &=
                        // keeps checking every variable, so all failures are logged.
                        result &= (resultCoverageWithCV == null)
                               ? IsEcologicalValueValid(controlVariable, ecologicalFunction[ecologyModel.Year, controlVariable], swu.Name, ecologyModel)
                               : resultCoverageWithCV[swu] == null || IsEcologicalValueValid(resultCoverageWithCV.WFDVariable, resultCoverageWithCV[swu], swu.Name, ecologyModel);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// check the ecological value, return true if valid
        /// </summary>
        private static bool IsEcologicalValueValid(IWFDVariable ecologicalVariable, object value, string swuName, EcologyModel ecologyModel)
        {
            // checking value for null and validity
            if (value == null)
            {
                // A missing value is reported as the variable not being declared for the unit.
                Log.ErrorFormat(Resources.EcologyModel_OnInitialize_Surface_water_unit_SWUName_hasnt_declared_variable_ControlVarName,
                    swuName,ecologicalVariable.DisplayName);
                return false;
            }
            // Convert.ToSingle throws for values it cannot convert. The float is then passed to
            // the knowledge base's range check by variable name.
            float val = System.Convert.ToSingle(value);
            if (!ecologyModel.WFDProject.KnowledgeBaseModel.IsControlVariableValid(ecologicalVariable.Name, val))
            {
                Log.ErrorFormat(
                    Resources.
                        EcologyModelValidationExtentions_IsEcologicalValueValid_The_control_variable__0__for_surface_water_unit__1__has_an_invalid_value__2_F3_,
                    ecologicalVariable.DisplayName, swuName, val);
                return false;
            }

            // Reached only for a non-null value that the knowledge base accepts.
            return true;
        }
    }
}
