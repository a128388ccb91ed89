/*
 * Property-grid view of a list of ecotopes. It shows one expandable array of EcotopeProperties
 * wrappers under a single category.
 */
using System.ComponentModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    [DisplayName("Ecotopes")]
    public class EcotopeListProperties : ObjectProperties<IEventedList<Ecotope>>
    {
        /// <summary>
        /// Hidden, and returns an empty string.
        /// </summary>
        [Browsable(false)]
        [PropertyOrder(1)]
        public string Name
        {
            get { return ""; }
        }

        [Description("List of defined ecotopes")]
        [PropertyOrder(2)]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        [Category("General")]
        [DisplayName("Ecotopes")]
        public EcotopeProperties[] Ecotopes
        {
            get
            {
                // Builds a new wrapper array on every read, in list order. An empty list gives an
                // empty array.
                return data.Select(e => new EcotopeProperties() { Data = e }).ToArray();
            }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
