/*
 * Base for the property-grid views of a water type. It exposes the wrapped IWaterType's name and
 * description read-only, sorted by PropertyOrder in the General category.
 */
using System.ComponentModel;
using ObraZo.Utils;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology
{
    [DisplayName("Water type")]
    [TypeConverter(typeof(PropertySorter))]
    public abstract class WaterTypeBaseProperties
    {
        protected WaterTypeBaseProperties(IWaterType waterType)
        {
            WaterType = waterType;
        }

        /// <summary>
        /// Hidden from the grid. The setter is public, so replacing the water type changes what
        /// Name, Description and ToString return from then on.
        /// </summary>
        [Browsable(false)]
        public IWaterType WaterType { get; set; }

        [PropertyOrder(1)]
        [Category("General")]
        [DisplayName("Name")]
        [Description("Water type name")]
        public string Name
        {
            // Read from the wrapped object on each access, so it always reflects the current name.
            get { return WaterType.Name; }
        }

        [PropertyOrder(2)]
        [Category("General")]
        [DisplayName("Description")]
        [Description("Water type description")]
        public string Description
        {
            get { return WaterType.Description; }
        }

        public override string ToString()
        {
            // The name is the grid's summary text for this object. A null WaterType throws here
            // and in both properties.
            return WaterType.Name;
        }
    }
}
