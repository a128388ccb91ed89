/*
 * Generic property-grid wrapper for any WaterQualityModel subtype. Its one visible field lists the
 * names of the model's substances, shown as an expandable array. The hidden Name property and
 * ToString both return empty text.
 */
using System.ComponentModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.Models;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
    [DisplayName("Water quality model")]
    public class WaterQualityModelProperties<T> : ObjectProperties<T> where T: WaterQualityModel
    {
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        [DisplayName("Substances")]
        [Description("Substances that will be calculated by the water quality model")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        [Category("General")]
        public string[] CalculationSubstancesNames
        {
            // A new array is built on each read, in the order of data.Substances, and duplicate
            // names are kept. An empty substance list gives an empty array.
            get { return data.Substances.Select(cs => cs.Name).ToArray(); }
        }
        

        public override string ToString()
        {
            return "";
        }
    }

}
