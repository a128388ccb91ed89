/*
 * Generic property-grid view shared by point and diffuse sources. It shows the emission type's
 * description and lists each emission as an expandable EmissionProperties entry.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [DisplayName("Source")]
    public class ISourceProperties<T> : ObjectProperties<T> where T: ISource
    {
        [Category("General")]
        [DisplayName("Emission type")]
        [Description("Emission type")]
        [PropertyOrder(1)]
        public string EmissionType
        {
            // Shows empty text rather than failing when the source has no emission type.
            get { return data.SourceEmissionType != null ? data.SourceEmissionType.UniqueDescription : ""; }
        }

        [Category("General")]
        [DisplayName("Emissions")]
        [Description("Emissions")]
        [PropertyOrder(2)]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public EmissionProperties[] Emissions
        {
            get
            {
                // Builds new wrappers on every read, so the array reflects the emissions at that
                // moment. Edits pass through each wrapper to its Emission.
                return data.Emissions.Select(emission => new EmissionProperties {Data = emission}).ToArray();
            }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
