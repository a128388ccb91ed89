/*
 * Property-grid wrapper for a WFD network coverage that shows the coverage's variable as read-only
 * name, description and unit fields. The Name property and ToString both return empty text. Every
 * variable field reads through data.WFDVariable, so the coverage must have a variable assigned
 * before the grid reads these fields.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output
{
    [DisplayName("Network output")]
    public class WFDNetworkCoverageProperties : ObjectProperties<WFDNetworkCoverage>
    {
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }
       
        [Description("Name of the variable")]
        [Category("Variable")]
        [DisplayName("Name")]
        [PropertyOrder(1)]
        public string WFDVariableName
        {
            get
            {
                // Shows DisplayName, not the Name that the coverage's setter copies onto its
                // result component.
                return data.WFDVariable.DisplayName;
            }
        }

        [Description("Description of the variable")]
        [Category("Variable")]
        [DisplayName("Description")]
        [PropertyOrder(2)]
        public string WFDVariableDescription
        {
            get
            {
                return data.WFDVariable.Description;
            }
        }

        [Description("Unit of the variable output")]
        [Category("Variable")]
        [DisplayName("Unit")]
        [PropertyOrder(3)]
        public string WFDVariableUnit
        {
            get
            {
                return data.WFDVariable.Unit;
            }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
