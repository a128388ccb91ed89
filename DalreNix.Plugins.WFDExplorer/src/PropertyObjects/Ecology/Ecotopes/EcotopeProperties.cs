/*
 * Read-only property-grid view of one ecotope: its short and long name and its water types as an
 * expandable array. Every getter returns an empty value instead of throwing when no data is
 * attached.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    [DisplayName("Ecotope")]
    public class EcotopeProperties : ObjectProperties<Ecotope>
    {
        [PropertyOrder(1)]
        [Category("General"), Description("The short name (abbreviation) of the ecotope")]
        [DisplayName("Id")]
        public string Name
        {
            // Shown as "Id", while LongName below is shown as "Name".
            get { return data == null ? "" : data.Name; }
        }

        [PropertyOrder(2)]
        [Category("General"), Description("The full name of the ecotope")]
        [DisplayName("Name")]
        public string LongName
        {
            get { return data == null ? "" : data.LongName; }
        }

        [PropertyOrder(3)]
        [Category("General"), Description("A list of water types in which the ecotope resides")]
        [DisplayName("Water types")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public EcotopeWaterTypeProperties<EcotopeWaterType>[] WaterTypes
        {
            get
            {
                // With no data this returns an empty array. Otherwise it wraps each water type in
                // list order.
                return data == null ? new EcotopeWaterTypeProperties<EcotopeWaterType>[] {} : data.WaterTypes.Select(ewt => new EcotopeWaterTypeProperties<EcotopeWaterType>() { Data = ewt }).ToArray();
            }
        }

        public override string ToString()
        {
            // For Name "A" and LongName "B" this gives "A - B". A null part is concatenated as an
            // empty string.
            return data == null ? "" : data.Name + " - " + data.LongName;
        }
    }
}
