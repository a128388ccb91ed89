/*
 * Holds a report's title, its report type and a list of network coverages. A new report starts
 * with a resource-supplied default title, the ecology type and an empty list.
 */
using System.Collections.Generic;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output
{
    [Entity]
    public class EcologyModelReport : Unique<long>
    {
        // The change events of the report (raised by the entity aspect), declared so views can
        // subscribe to it.
        public virtual event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public EcologyModelReport() : this(Resources.Report_Report_Report) { }

        /// <summary>
        /// Reached only through the parameterless constructor, so every report starts with the
        /// resource title.
        /// </summary>
        private EcologyModelReport(string title)
        {
            Title = title;
            ReportType = ReportType.Ecology;
            // The setter is private, so callers add coverages to this list instead of assigning a
            // new one.
            EcologyFeatureCoverages = new List<IWFDNetworkCoverage>();
        }

        public string Title { get; set; }
        public ReportType ReportType { get; set; }
        public IList<IWFDNetworkCoverage> EcologyFeatureCoverages { get; private set; }
    }
}
