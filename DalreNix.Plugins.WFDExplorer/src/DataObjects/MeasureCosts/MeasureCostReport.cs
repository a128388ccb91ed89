/*
 * Adds up the costs of a report's active cost definitions, taking either the measure collection
 * definitions or the measure definitions depending on the report type. Each chosen definition is
 * calculated with the report's Rate. The results are combined through the addition operator of
 * MeasureCostReportResult, starting from a new result whose totals are zero.
 */
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Editing;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    [Entity]
    public class MeasureCostReport : Unique<long>
    {
        // The change events of the report (raised by the entity aspect), declared so views can
        // subscribe to it.
        public virtual event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public MeasureCostReport()
        {
            // The default rate of 0.04 is passed to every definition's Calculate call unless
            // changed.
            Rate = 0.04f;
            MeasureCollectionCostDefinitions = new EventedList<MeasureCollectionCostDefinition>();
            MeasureDefinitionCostDefinitions = new EventedList<MeasureDefinitionCostDefinition>();
        }

        public float Rate { get; set; }

        public MeasureCostReportType MeasureCostReportType { get; set; }

        /// <summary>
        /// Both lists are created in the constructor and their setters are private, so code outside
        /// the class cannot replace them.
        /// </summary>
        public IEventedList<MeasureCollectionCostDefinition> MeasureCollectionCostDefinitions { get; private set; }
        public IEventedList<MeasureDefinitionCostDefinition> MeasureDefinitionCostDefinitions { get; private set; }

        public MeasureCostReportResult CalculateReport()
        {
            var result = new MeasureCostReportResult();
            switch (MeasureCostReportType)
            {
                case MeasureCostReportType.MeasureCollections:
                    // Inactive definitions are skipped, and with none active the zero result comes
                    // back; for example, two active definitions with investment costs 100 and 50
                    // give 150.
                    return MeasureCollectionCostDefinitions
                        .Where(mccd => mccd.IsActive)
                        .Aggregate(result, (current, definition) => current + definition.Calculate(rate:Rate)); 
                case MeasureCostReportType.Measures:
                    return MeasureDefinitionCostDefinitions
                        .Where(mdcd => mdcd.IsActive)
                        .Aggregate(result, (current, definition) => current + definition.Calculate(Rate));
            }
            // Reached only for a report type that neither case handles, which yields all-zero
            // costs.
            return result;
        }
    }
}
