/*
 * Read-only property-grid view of an ecotope data definition. It shows the ecotope as a nested
 * expandable object and the data type of five biological elements, each shown through its enum
 * description converter.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    [DisplayName("Ecotope data definition")]
    public class EcotopeDataDefinitionProperties : ObjectProperties<EcotopeDataDefinition>
    {
        [Category("General"), Description("The ecotope of the ecotope data definition")]
        [PropertyOrder(1)]
        [DisplayName("Ecotope")]
        public EcotopeProperties Ecotope
        {
            // A fresh wrapper is built on every read, so the grid always shows the current Ecotope
            // reference of the definition.
            get { return new EcotopeProperties() {Data = data.Ecotope}; }
        }

        [Category("Data"), Description("The data type for fish")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(1)]
        [DisplayName("Fish")]
        public EcotopeDataDefinitionDataType Fish { get { return data.Fish.Type; } }

        [Category("Data"), Description("The data type for abundance")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(2)]
        [DisplayName("Abundance")]
        public EcotopeDataDefinitionDataType Abundance { get { return data.Abundance.Type; } }

        [Category("Data"), Description("The data type for phytobenthos")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(3)]
        [DisplayName("Phytobenthos")]
        public EcotopeDataDefinitionDataType Phytobenthos { get { return data.Phytobenthos.Type; } }
        
        [Category("Data"), Description("The data type for macrophytes")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(4)]
        [DisplayName("Macrophytes")]
        public EcotopeDataDefinitionDataType Macrophytes { get { return data.Macrophytes.Type; } }

        [Category("Data"), Description("The data type for benthic invertebrates")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        [PropertyOrder(5)]
        [DisplayName("Benthic invertebrates")]
        public EcotopeDataDefinitionDataType BenthicInvertebrates { get { return data.BenthicInvertebrates.Type; } }
        
        public override string ToString()
        {
            // The ecotope name becomes the label of this object in the grid, for example when it
            // appears inside an expanded array.
            return data.Ecotope.Name;
        }
    }
}
