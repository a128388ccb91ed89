/*
 * Turns a metric's classes into flat MetricClassWrapper rows, each copying the node name, the
 * variable name, the class number and the lower and upper limits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.Forms.Metrics;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class MetricExtension
    {
        public static IEnumerable<MetricClassWrapper> MetricClassWrappers(this Metric metric)
        {
            // If the node, variable or class list is null, an empty collection is returned instead
            // of throwing.
            if(metric.Node == null || metric.Variable == null || metric.Classes == null)
            {
                return new Collection<MetricClassWrapper>();
            }

            // ToList builds the rows once, so later changes to the metric do not change the
            // returned rows.
            return metric.Classes.Select(metricClass =>
                    new MetricClassWrapper
                    {
                        NodeId = metric.Node.Name,
                        Variable = metric.Variable.Name,
                        ClassNumber = (int)metricClass.ClassNumber,
                        LowerLimit = metricClass.LowerLimit,
                        UpperLimit = metricClass.UpperLimit
                    }).ToList();
        }
    }
}
