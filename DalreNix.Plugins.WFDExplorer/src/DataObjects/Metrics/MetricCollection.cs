/*
 * Holds a named, described group of metrics. Any metric that fails its own validity check is
 * rejected at construction. The collection prints itself as its name followed by the quoted names
 * of the distinct variables its metrics use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    [Entity]
    public class MetricCollection : EditableObjectUnique<long>, INameable
    {
        public MetricCollection() : this(new Collection<Metric>()) { }

        public MetricCollection(ICollection<Metric> metrics)
        {
            // A null argument gives an empty collection instead of an error. A given collection is
            // stored as the same reference.
            if (metrics == null)
            {
                Metrics = new Collection<Metric>();
            }
            else
            {
                // Validity is checked only here, so metrics added later through Metrics are not
                // checked.
                if (metrics.Any(m => !m.IsValid()))
                {
                    throw new ArgumentException(Resources.MetricCollection_MetricCollection_Metrics_parameter_contains_invalid_metric_s_);
                }
                Metrics = metrics;
            }
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public ICollection<Metric> Metrics { get; private set; }

        public override string ToString()
        {
            // Example: metrics on variables A, A and B give "Name : 'A' 'B'". With no metrics the
            // result is "Name : ".
            var variables = Metrics.Any() ? Metrics.Select(m => m.Variable).Distinct()
                .Aggregate("", (current, variable) => current + "'" + variable.Name + "' ").TrimEnd(' ') : "";
            return  Name + " : " + variables;
        }
    }
}
