/*
 * Wraps a surface water unit as a map feature whose Value is one ecological variable for one year,
 * so the map can colour units by it. Value chooses its source from the unit's calculation method:
 * the decision-tree function, adjusted by a matching measure rule, when regional knowledge rules
 * apply, otherwise the phytoplankton N or P record for the year. Geometry and Attributes pass
 * straight through to the wrapped unit, so setting them changes the unit itself. Clone builds a
 * new wrapper over the same unit, variable, year and measure list. Two negative sentinels tell an
 * invalid result apart from missing data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input
{
    /// <summary>
    /// This class is used in the DalreNix map view (such that the data can be used to assign colors to the SWU's)
    /// </summary>
    public class SurfaceWaterUnitEcologicalWrapper : Unique<long>, IFeature
    {
        /// <summary>
        /// InvalidValue marks a result that the function or the variable rejected, while
        /// DefaultValue marks that there is no variable or no data; keep the two distinct so a
        /// legend can tell them apart.
        /// </summary>
        private const float InvalidValue = -998f;
        private const float DefaultValue = -999f;

        private readonly int year;
        private readonly SurfaceWaterUnit surfaceWaterUnit;
        private readonly IEcologicalVariable ecologicalVariable;
        private readonly IEnumerable<IMeasureDefinition> measureDefinitions;
       
        /// <summary>
        /// Only for serialisation
        /// </summary>
        [Obsolete("Only added for FeatureCollection")]
        public SurfaceWaterUnitEcologicalWrapper()
        {
            
        }

        /// <summary>
        /// No argument is checked here; Value dereferences surfaceWaterUnit whenever a variable was
        /// given.
        /// </summary>
        public SurfaceWaterUnitEcologicalWrapper(SurfaceWaterUnit surfaceWaterUnit, IEcologicalVariable ecologicalVariable, int year, IEnumerable<IMeasureDefinition> measureDefinitions)
        {
            this.year = year;
            this.surfaceWaterUnit = surfaceWaterUnit;
            this.ecologicalVariable = ecologicalVariable;
            this.measureDefinitions = measureDefinitions;
        }
        
        [FeatureAttribute]
        public float Value
        {
            get
            {
                if (ecologicalVariable == null)
                {
                    return DefaultValue;
                }
               
                // This branch casts EcologicalData to DecisionTreeData, and the else branch casts
                // it to EcotopeData; any other data type makes the cast throw.
                if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
                {
                    var function = ((DecisionTreeData) surfaceWaterUnit.EcologicalData).EcologicalFunction;
                    
                    // The function is indexed by year and variable, and its result is narrowed to
                    // float before the error check below.
                    var functionResult = (float)function[year, ecologicalVariable];
                    // The function's own error value signals arguments it could not evaluate.
                    if (functionResult == function.ErrorReturnValueOnInvalidArgumentValues)
                    {
                        return InvalidValue;
                    }

                    if (!ecologicalVariable.IsValid(functionResult))
                    {
                        return InvalidValue; //when the ecological variable lacks the required models to calculate 
                    }

                    // Only EcologicalMeasureDefinition entries contribute rules; a null or empty
                    // measure list yields no rules, so the raw function result is returned.
                    var measureRules = measureDefinitions != null && measureDefinitions.Any() ? measureDefinitions.OfType<EcologicalMeasureDefinition>().SelectMany(d => d.Rules) : null;
                    // Matching is by variable name, and only the first matching rule is used, so
                    // any later rule for the same variable has no effect.
                    var ruleWeHave = measureRules != null ? measureRules.FirstOrDefault(r => r.EcologicalVariable.Name == ecologicalVariable.Name) : null;
                    if (ruleWeHave == null)
                    {
                        return functionResult;
                    }

                    // The rule maps the computed value to its value with the measure applied.
                    return ruleWeHave.ApplyRule(functionResult);
                }
                else
                {
                    //only N and P are supported
                    if (ecologicalVariable.Name == "N")
                    {
                        var resultsEcotope = ((EcotopeData) surfaceWaterUnit.EcologicalData).PhytoPlanktonDefinitions;
                        // Only the first phytoplankton record for the requested year is read.
                        var ppd = resultsEcotope.FirstOrDefault(ppd1 => ppd1.Year == year);
                        // A NaN N is treated the same as having no record for the year.
                        if (ppd == null || float.IsNaN(ppd.N))
                        {
                            return DefaultValue;
                        }
                        return ppd.N;
                    }
                    if (ecologicalVariable.Name == "P")
                    {
                        var resultsEcotope = ((EcotopeData) surfaceWaterUnit.EcologicalData).PhytoPlanktonDefinitions;
                        var ppd = resultsEcotope.FirstOrDefault(ppd1 => ppd1.Year == year);
                        if (ppd == null || float.IsNaN(ppd.P))
                        {
                            return DefaultValue;
                        }
                        
                        return ppd.P;
                    }
                }

                // Reached for any variable other than N or P in the ecotope branch.
                return DefaultValue;
            }
            // Assignments are discarded; Value is computed again on each read.
            private set{ }
        }

        
        /// <summary>
        /// The name of the type is used for the colorlegend
        /// </summary>
        public IWaterType WaterType{
            get { return surfaceWaterUnit.WFDType; }
        }

        public IEnumerable<IMeasureDefinition> MeasureDefinitions{
            get { return measureDefinitions; }
        }

        /// <summary>
        /// Setting Geometry writes through to the wrapped unit and so affects everything else that
        /// shares it.
        /// </summary>
        public IGeometry Geometry
        {
            get { return surfaceWaterUnit.Geometry; }
            set { surfaceWaterUnit.Geometry = value; }
        }
        
        public IFeatureAttributeCollection Attributes
        {
            get { return surfaceWaterUnit.Attributes; }
            set { surfaceWaterUnit.Attributes = value; }
        }
        
        /// <summary>
        /// The clone shares the same unit and measure list rather than copying them.
        /// </summary>
        public object Clone()
        {
           return new SurfaceWaterUnitEcologicalWrapper(surfaceWaterUnit, ecologicalVariable, year, measureDefinitions);
        }
    }
}
