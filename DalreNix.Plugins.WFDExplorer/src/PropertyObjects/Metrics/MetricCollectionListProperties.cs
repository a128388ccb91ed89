/*
 * Property-grid view of a list of metric collections with no visible properties, so only its
 * display name heads the group.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Metrics
{
    [DisplayName("Assessment")]
    public class MetricCollectionListProperties : ObjectProperties<IEventedList<MetricCollection>>
    {
        /// <summary>
        /// Hidden, and returns an empty string.
        /// </summary>
        [PropertyOrder(1)]
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
