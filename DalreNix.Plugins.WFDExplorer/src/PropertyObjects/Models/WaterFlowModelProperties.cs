/*
 * Property-grid wrapper for the water flow model. It has no visible fields, and its hidden Name
 * property and its ToString both return empty text.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.Models;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
    [DisplayName("Water flow model")]
    public class WaterFlowModelProperties : ObjectProperties<WaterFlowModel>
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
