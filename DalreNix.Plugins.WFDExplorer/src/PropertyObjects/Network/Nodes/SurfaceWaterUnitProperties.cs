/*
 * Property-grid view of a surface water unit, showing its water body, WFD type and ecology
 * calculation method. The calculation method decides both how the WFD type is wrapped and whether
 * it can be edited. With regional knowledge rules it appears as a decision-tree water type and is
 * editable. With ecotopes it is read-only, which ValidateDynamicAttributes reports to the
 * DynamicReadOnly mechanism.
 */
using System.ComponentModel;
using ObraZo.Utils;
using ObraZo.Utils.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.DecisionTrees;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes
{
    [DisplayName("Surface water unit")]
    public class SurfaceWaterUnitProperties : ISourceNodeProperties<SurfaceWaterUnit>
    {
        /// <summary>
        /// Reference to the current WFDProject
        /// </summary>
        [Browsable(false)]
        public IWFDProject WFDProject { get; set; }

        [DisplayName("Water body")]
        [Description("Name of the water body")]
        [Category("General")]
        [PropertyOrder(4)]
        public string WaterBody
        {
            // Empty text when no water body is linked.
            get { return data.WaterBody != null ? data.WaterBody.Name : ""; }
        }

        [DisplayName("WFD type")]
        [Description("Name of the WFD type")]
        [Category("General")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(WaterTypePropertiesConverter))]
        [DynamicReadOnly]
        public IWaterTypeProperties WFDType
        {
            get {
                // The cast must match the method: with regional knowledge rules WFDType must be a
                // decision-tree water type, otherwise an ecotope water type. A mismatch throws
                // InvalidCastException.
                return data.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules
                    ? new WaterTypeProperties {Data = (global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects.WaterType) data.WFDType}
                    : WaterTypePropertiesConverter.GetEcotopeWaterTypeProperties((EcotopeWaterType) data.WFDType);
            }
            set
            {
                // A null from the grid is ignored, which keeps the current type.
                if (value != null)
                    data.WFDType = (global::WFDExplorer.EcologyKnowledgeBase.IWaterType) value.Data;
            }
        }

        [DisplayName("Ecological calculation method")]
        [Description("The method to use while calculating the ecology model")]
        [Category("General")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        public EcologyCalculationMethod EcologyCalculationMethod
        {
            // There is no setter, so the method can't be changed from the grid.
            get { return data.EcologyCalculationMethod; }
        }

        [DynamicReadOnlyValidationMethod]
        public bool ValidateDynamicAttributes(string propertyName)
        {
            // Returns true, marking the property read-only, only for WFDType under the ecotopes
            // method.
            return propertyName.Equals("WFDType") &&
                data.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes;
        }
        public override string ToString()
        {
            return "";
        }


    }
}
