/*
 * Works out a measure definition's cost report. When the definition is marked as composed, it sums
 * the reports of its active child cost definitions. Otherwise it falls back to the base cost
 * calculation.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using System.Collections.ObjectModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    [Entity]
    public class MeasureDefinitionCostDefinition : MeasureCostDefinition<IMeasureDefinition>
    {
        public MeasureDefinitionCostDefinition()
        {
            ChildMeasureCostDefinitions = new Collection<MeasureCostDefinition<string>>();
        }

        public bool IsComposed { get; set; }

        public ICollection<MeasureCostDefinition<string>> ChildMeasureCostDefinitions { get; private set; }

        public override MeasureCostReportResult Calculate(float rate)
        {
            if (IsComposed)
            {
                var result = new MeasureCostReportResult();
                var isActiveMeasureCostDefinitions = ChildMeasureCostDefinitions.Where(cmcd => cmcd.IsActive);

                // Aggregate starts from an empty report and adds each active child's report with
                // the + operator, passing the same rate to every child. With no active children,
                // the empty report is returned unchanged.
                return isActiveMeasureCostDefinitions.Aggregate(result, (current, definition) => current + definition.Calculate(rate));
            }

            return base.Calculate(rate);
        }
    }
}
