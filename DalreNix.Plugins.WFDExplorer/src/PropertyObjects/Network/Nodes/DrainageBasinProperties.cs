/*
 * Property-grid view of a drainage basin, which inherits all its grid rows from the source node
 * properties.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [DisplayName("Drainage basin")]
    public class DrainageBasinProperties : ISourceNodeProperties<DrainageBasin>
    {
        public override string ToString()
        {
            return "";
        }
    }
}
