/*
 * Read-only property-grid wrapper around an ISource. It shows the description of the source's
 * emission type and one EmissionProperties entry per emission, expanded as an array.
 * PropertySorter orders the properties by their PropertyOrder values.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [TypeConverter(typeof (PropertySorter))]
    [DisplayName("Source")]

    public class ISourceProperties
    {
        private readonly ISource source;

        /// <summary>
        /// Protected, so only derived classes create instances; every getter reads from the wrapped
        /// source.
        /// </summary>
        protected ISourceProperties(ISource source)
        {
            this.source = source;
        }

        [PropertyOrder(1)]
        [Description("Emission type")]
        [Category("General")]
        [DisplayName("Emission type")]
        public string EmissionType
        {
            // A source with no emission type shows an empty string instead of failing on the null.
            get { return source.SourceEmissionType != null ? source.SourceEmissionType.UniqueDescription : ""; }
        }

        [Category("General")]
        [PropertyOrder(2)]
        [DisplayName("Emissions")]
        [Description("Emissions")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public EmissionProperties[] Emissions
        {
            get
            {
                // Each read builds a new array of new wrappers, one per emission, in the order
                // source.Emissions yields them.
                return source.Emissions.Select(v => new EmissionProperties { Data = v }).ToArray();
            }
        }
        /// <summary>
        /// An empty string, so the source itself has no summary text of its own.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
