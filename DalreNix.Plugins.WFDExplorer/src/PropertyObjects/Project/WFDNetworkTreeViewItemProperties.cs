/*
 * Property-grid view of a network tree-view item, titled Overview, with no visible properties:
 * Name is hidden and ToString returns an empty string.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Project
{
    [DisplayName("Overview")]
    public class WFDNetworkTreeViewItemProperties : ObjectProperties<WFDNetworkTreeViewItem>
    {
        [Browsable(false)]
        public string Name { get { return ""; } }

        public override string ToString()
        {
            return "";
        }
    }
}
