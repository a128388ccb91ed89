/*
 * Holds an evented list of metric collections in a Unique<long>-derived object. The list is stored
 * exactly as passed, with no null check, and only this class can reassign it.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    public class MetricCollectionList : Unique<long>
    {
        public MetricCollectionList(IEventedList<MetricCollection> metricCollections)
        {
            MetricCollections = metricCollections;
        }

        public IEventedList<MetricCollection> MetricCollections { get; private set; }
    }
}
