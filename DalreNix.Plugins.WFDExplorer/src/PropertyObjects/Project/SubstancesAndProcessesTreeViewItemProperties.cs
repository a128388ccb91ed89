/*
 * Gives the substances-and-processes tree item a property-grid entry with a display name. It
 * exposes no visible properties and no summary text.
 */
using System.ComponentModel;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Project
{
    [TypeConverter(typeof(PropertySorter))]
    [DisplayName("Substances and processes")]
    public class SubstancesAndProcessesTreeViewItemProperties
    {
        /// <summary>
        /// Stored from the constructor. No member shown here reads it.
        /// </summary>
        private readonly SubstancesAndProcessesTreeViewItem substancesAndProcessesTreeViewItem;

        public SubstancesAndProcessesTreeViewItemProperties(SubstancesAndProcessesTreeViewItem substancesAndProcessesTreeViewItem)
        {
            this.substancesAndProcessesTreeViewItem = substancesAndProcessesTreeViewItem;
        }

        /// <summary>
        /// Hidden, and always the empty string.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }
        
        public override string ToString()
        {
            // Empty, so no summary text appears in the grid header.
            return "";
        }
    }
}
