/*
 * Property-grid wrapper for a water flow coverage. It exposes no visible fields, and its hidden
 * Name property and its ToString both return empty text.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output
{
    [DisplayName("Network output")]
    public class WaterFlowCoverageProperties : ObjectProperties<WaterFlowCoverage>
    {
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
