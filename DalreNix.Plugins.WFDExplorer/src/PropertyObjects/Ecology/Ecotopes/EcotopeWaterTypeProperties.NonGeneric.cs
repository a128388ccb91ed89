/*
 * Shows an ecotope water type in the property grid through the shared water-type base, under its
 * own display name.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    [TypeConverter(typeof(PropertySorter))]
    [DisplayName("Ecotopes water type")]
    public class EcotopeWaterTypeProperties : WaterTypeBaseProperties
    {
        /// <summary>
        /// The EcotopeWaterType is handed to the base as its IWaterType; the Name and Description
        /// shown are read from that object.
        /// </summary>
        public EcotopeWaterTypeProperties(EcotopeWaterType waterType)
            : base(waterType)
        {
        }
    }
}
