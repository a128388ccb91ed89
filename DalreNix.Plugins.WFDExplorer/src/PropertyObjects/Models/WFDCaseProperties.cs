/*
 * Exposes a WFDCase to a property grid, grouping its values under the General and Case parameters
 * categories. PropertyOrder fixes their order inside each category. Only Name writes back to the
 * case, and every other property is read-only.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
    [DisplayName("WFD case")]
    public class WFDCaseProperties : ObjectProperties<WFDCase>
    {
        [DisplayName("Name")]
        [Description("Name")]
        [Category("General")]
        [PropertyOrder(1)]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        [DisplayName("Type")]
        [Description("Type of case")]
        [Category("Case parameters")]
        [PropertyOrder(1)]
        public string Type
        {
            get { return data.Type; }
        }

        [DisplayName("Year")]
        [Description("Year")]
        [PropertyOrder(2)]
        [Category("Case parameters")]
        public int Year
        {
            get { return data.Year; }
        }

        [PropertyOrder(3)]
        [Category("Case parameters")]
        [DisplayName("Periods")]
        [Description("Periods")]
        public string Periods
        {
            get { return data.Periods; }
        }

        [DisplayName("Substances")]
        [PropertyOrder(4)]
        [Category("Case parameters")]
        [Description("Substances")]
        public string Substances
        {
            get { return data.Substances; }
        }

        [Category("Case parameters")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        [DisplayName("Measures collections")]
        [Description("Measures collections")]
        public MeasureCollectionProperties[] MeasureCollections
        {
            // Builds a new MeasureCollectionProperties wrapper for each collection on every get.
            // The array is never cached and reflects the case's collections at the time of the
            // call. ExpandableArrayConverter lets the array expand in the grid.
            get { return data.MeasureCollections.Select(m => new MeasureCollectionProperties { Data = m }).ToArray(); }
        }

        public override string ToString()
        {
            // Returns an empty string instead of the type name that object.ToString would give, so
            // this object shows as blank wherever it is displayed as text.
            return "";
        }
    }
}
