/*
 * Presents a network filter in the property grid with no visible properties and a blank caption.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Input
{
    [DisplayName("Network input")]
    public class EcologicalNetworkFilterProperties : ObjectProperties<EcologicalNetworkFilter>
    {
        /// <summary>
        /// Hidden from the grid and always empty.
        /// </summary>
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
