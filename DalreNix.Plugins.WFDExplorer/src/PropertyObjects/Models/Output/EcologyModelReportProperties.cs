/*
 * Presents an ecology model report under the caption "Report". Its hidden Name and its ToString
 * both return an empty string.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output
{
    [DisplayName("Report")]
    public class EcologyModelReportProperties : ObjectProperties<EcologyModelReport>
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
