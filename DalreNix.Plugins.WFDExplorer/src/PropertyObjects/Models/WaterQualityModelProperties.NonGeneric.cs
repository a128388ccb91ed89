/*
 * Presents a water quality model in the property grid. The model's substances are shown as a
 * read-only, expandable list of names, and the object itself shows no name or summary text.
 */
using System.Linq;
using System.ComponentModel;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
    [DisplayName("Water quality model")]
    [TypeConverter(typeof(PropertySorter))] 
    public class WaterQualityModelProperties
    {
        private readonly WaterQualityModel waterQualityModel;

        public WaterQualityModelProperties(WaterQualityModel waterQualityModel)
        {
            this.waterQualityModel = waterQualityModel;
        }

        /// <summary>
        /// Hidden, and always empty.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        /// <summary>
        /// ExpandableArrayConverter shows the collapsed row as "Count (n)". The rows below it show
        /// the individual names.
        /// </summary>
        [PropertyOrder(1)]
        [Category("General")]
        [DisplayName("Substances")]
        [Description("Substances that will be calculated by the water quality model")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public string[] CalculationSubstancesNames
        {
            get
            {
                // Builds a new array from the model's current substances on each get. The result
                // is a snapshot, and changing it does not alter the model.
                return waterQualityModel.Substances.Select(cs => cs.Name).ToArray();
            }
        }

        public override string ToString()
        {
            // Empty, so no summary text appears for this object in the grid.
            return "";
        }
    }
}
