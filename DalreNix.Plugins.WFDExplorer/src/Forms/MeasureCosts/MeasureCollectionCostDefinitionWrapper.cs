/*
 * Presents one MeasureCollectionCostDefinition as a flat set of properties. Nothing is cached:
 * every getter reads from the wrapped object and every setter writes straight into it. Edits made
 * through the wrapper therefore change the shared definition at once, and other holders of it see
 * them. Name and LongName are read-only and come from the definition's CostObject.
 */
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts
{
    public class MeasureCollectionCostDefinitionWrapper
    {
        /// <summary>
        /// The argument is stored without a null check; a null here surfaces as a
        /// NullReferenceException on the first property access.
        /// </summary>
        public MeasureCollectionCostDefinitionWrapper(MeasureCollectionCostDefinition measureCollectionCostDefinition)
        {
            this.measureCollectionCostDefinition = measureCollectionCostDefinition;
        }

        public bool IsActive
        {
            get
            {
                return measureCollectionCostDefinition.IsActive;
            }
            set
            {
                measureCollectionCostDefinition.IsActive = value;
            }
        }

        public string Name
        {
            get
            {
                // Reads through CostObject, so it throws if the definition has no cost object.
                return measureCollectionCostDefinition.CostObject.Name;
            }
        }

        public string LongName
        {
            get
            {
                return measureCollectionCostDefinition.CostObject.LongName;
            }
        }

        public float InvestmentCosts
        {
            get
            {
                return measureCollectionCostDefinition.InvestmentCosts;
            }
            set
            {
                measureCollectionCostDefinition.InvestmentCosts = value;
            }
        }

        public float InvestmentCostsDepreciationPeriod
        {
            get
            {
                return measureCollectionCostDefinition.InvestmentCostsDepreciationPeriod;
            }
            set
            {
                measureCollectionCostDefinition.InvestmentCostsDepreciationPeriod = value;
            }
        }

        public float MaintenanceCosts
        {
            get
            {
                return measureCollectionCostDefinition.MaintenanceCosts;
            }
            set
            {
                measureCollectionCostDefinition.MaintenanceCosts = value;
            }
        }

        public float LandCosts
        {
            get
            {
                return measureCollectionCostDefinition.LandCosts;
            }
            set
            {
                measureCollectionCostDefinition.LandCosts = value;
            }
        }

        public float LandCostsDepreciationPeriod
        {
            get
            {
                return measureCollectionCostDefinition.LandCostsDepreciationPeriod;
            }
            set
            {
                measureCollectionCostDefinition.LandCostsDepreciationPeriod = value;
            }
        }

        /// <summary>
        /// Readonly, so a wrapper stays bound to one definition for its lifetime; a different
        /// definition needs a new wrapper.
        /// </summary>
        private readonly MeasureCollectionCostDefinition measureCollectionCostDefinition;
    }
}
