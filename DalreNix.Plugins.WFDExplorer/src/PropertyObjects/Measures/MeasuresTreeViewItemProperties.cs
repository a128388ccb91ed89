using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures
{
    /// <summary>
    /// Shows the measures tree item as an empty, named group.
    /// </summary>
    [DisplayName("Measures")]
    public class MeasuresTreeViewItemProperties : ObjectProperties<MeasuresTreeViewItem>
    {
        /// <summary>
        /// Needed to make this object appear as an empty group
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
