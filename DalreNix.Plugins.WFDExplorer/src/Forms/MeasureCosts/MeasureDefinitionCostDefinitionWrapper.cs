/*
 * Presents one measure definition's cost settings as a flat set of properties, each reading or
 * writing straight through to the wrapped definition, so any change made through it lands on that
 * definition at once with no copy or commit step. The name and long name come from the
 * definition's cost object and are read-only.
 */
using System.Windows.Forms;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;

namespace DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts
{
    public class MeasureDefinitionCostDefinitionWrapper
    {
        /// <summary>
        /// Held by reference and never replaced; every property reads or writes it, so it must not
        /// be null when any member is used.
        /// </summary>
        private readonly MeasureDefinitionCostDefinition measureDefinitionCostDefinition;

        public MeasureDefinitionCostDefinitionWrapper(MeasureDefinitionCostDefinition measureDefinitionCostDefinition)
        {
            this.measureDefinitionCostDefinition = measureDefinitionCostDefinition;
        }

        public bool IsActive
        {
            get { return measureDefinitionCostDefinition.IsActive; }
            set { measureDefinitionCostDefinition.IsActive = value; }
        }

        public string Name
        {
            // The cast requires the cost object to implement INameable; otherwise reading Name
            // throws InvalidCastException.
            get { return ((INameable)measureDefinitionCostDefinition.CostObject).Name; }
        }

        public string LongName
        {
            get { return measureDefinitionCostDefinition.CostObject.LongName; }
        }

        public float InvestmentCosts
        {
            get { return measureDefinitionCostDefinition.InvestmentCosts; }
            // Values are stored unchecked; no range or sign rule is applied here.
            set { measureDefinitionCostDefinition.InvestmentCosts = value; }
        }

        public float InvestmentCostsDepreciationPeriod
        {
            get { return measureDefinitionCostDefinition.InvestmentCostsDepreciationPeriod; }
            set { measureDefinitionCostDefinition.InvestmentCostsDepreciationPeriod = value; }
        }

        public float MaintenanceCosts
        {
            get { return measureDefinitionCostDefinition.MaintenanceCosts; }
            set { measureDefinitionCostDefinition.MaintenanceCosts = value; }
        }

        public float LandCosts
        {
            get { return measureDefinitionCostDefinition.LandCosts; }
            set { measureDefinitionCostDefinition.LandCosts = value; }
        }

        public float LandCostsDepreciationPeriod
        {
            get { return measureDefinitionCostDefinition.LandCostsDepreciationPeriod; }
            set { measureDefinitionCostDefinition.LandCostsDepreciationPeriod = value; }
        }
    }
}
