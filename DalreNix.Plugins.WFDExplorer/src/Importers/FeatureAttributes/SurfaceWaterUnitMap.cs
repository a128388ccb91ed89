/*
 * Reads the water body, WFD type and model type attributes of an imported feature once, at
 * construction, and exposes them as read-only values on top of the source node base map. The model
 * type picks the ecology calculation method; when the feature has no model type, the project's
 * knowledge base picks it instead.
 */
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Importers.FeatureAttributes
{
    public class SurfaceWaterUnitMap : SourceNodeMap
    {
        private readonly string waterBodyName;
        private readonly string wfdTypeName;
        private readonly EcologyCalculationMethod ecologyCalculationMethod;

        public SurfaceWaterUnitMap(IFeature feature, IWFDProject wfdProject) : base (feature)
        {
            waterBodyName = feature.TryGetValue<string>("WATERBODID");
            wfdTypeName = feature.TryGetValue<string>("WFDTYPE");
            
            var modelType = feature.TryGetValue<string>("MODELTYPE");

            // An empty or missing MODELTYPE falls back to the knowledge base: a WFD type name
            // found among its supported water types selects regional knowledge rules, and any
            // other name selects ecotopes.
            if (string.IsNullOrEmpty(modelType))
            {
                var waterTypesList = wfdProject.KnowledgeBaseModel.SupportedWaterTypes;
                
                ecologyCalculationMethod = waterTypesList.Any(dtwt => dtwt.Name == wfdTypeName) ?
                   EcologyCalculationMethod.RegionalKnowledgeRules : EcologyCalculationMethod.Ecotopes;    
            }
            else
            {
                // Only the exact, case-sensitive text "Ecotopes" selects ecotopes, so a value such
                // as "ecotopes" selects regional knowledge rules.
                ecologyCalculationMethod = modelType == "Ecotopes" ? EcologyCalculationMethod.Ecotopes : EcologyCalculationMethod.RegionalKnowledgeRules;    
            }
        }

        public string WaterBodyName
        {
            get { return waterBodyName; }
        }

        public string WFDTypeName
        {
            get { return wfdTypeName; }
        }

        public EcologyCalculationMethod EcologyCalculationMethod
        {
            get { return ecologyCalculationMethod; }
        }
    }
}
