/*
 * Fills a property grid drop-down with the water types for a surface water unit and converts
 * between those entries and their displayed text. Both the drop-down and the parsing find the
 * surface water unit properties through the private propertyObject field of the grid's current
 * instance. The unit's ecology calculation method then decides whether knowledge base water types
 * or the project's ecotope water types are used. Ecotope types are wrapped by
 * GetEcotopeWaterTypeProperties, so each gets the properties class that matches its runtime type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes;
using global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters
{
    public class WaterTypePropertiesConverter : ExpandableObjectConverter
    {
        // if a drop down should be drawn or not
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // the actual values for the dropdown
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // An instance whose propertyObject is not a SurfaceWaterUnitProperties yields the
            // empty collection at the end.
            var surfaceWaterUnitProperties = TypeUtils.GetField(context.Instance, "propertyObject") as SurfaceWaterUnitProperties;

            if (surfaceWaterUnitProperties != null)
            {
                var wfdProject = surfaceWaterUnitProperties.WFDProject;
                // Regional knowledge rules list only the knowledge base entries that are WaterType
                // objects; any other method lists the project's ecotope water types.
                IEnumerable<IWaterTypeProperties> waterTypePropertiesList
                    = surfaceWaterUnitProperties.EcologyCalculationMethod ==
                      EcologyCalculationMethod.RegionalKnowledgeRules ?
                        wfdProject.KnowledgeBaseModel.SupportedWaterTypes
                            .OfType<WaterType>().Select(wt => new WaterTypeProperties { Data = wt }) :
                        wfdProject.SupportedEcotopeWaterTypes.Select(GetEcotopeWaterTypeProperties);
                return new StandardValuesCollection(waterTypePropertiesList.ToList());
            }
            return new StandardValuesCollection(new Collection<WaterTypeProperties>());
        }

        /// <summary>
        /// The casts are tried in order and the first one that succeeds picks the wrapper; a type
        /// that matches neither is wrapped in the generic ecotope properties.
        /// </summary>
        public static IWaterTypeProperties GetEcotopeWaterTypeProperties(EcotopeWaterType ecotopeWaterType)
        {
            var chlorophyllOnlyType = ecotopeWaterType as EcotopeWaterTypeChlorophyll;

            if (chlorophyllOnlyType != null) return new EcotopeWaterTypeChlorophyllProperties { Data = chlorophyllOnlyType };

            var chlorophyllTransparencyType = ecotopeWaterType as EcotopeWaterTypeChlorophyllTransparency;

            if (chlorophyllTransparencyType != null) return new EcotopeWaterTypeChlorophyllTransparencyProperties { Data = chlorophyllTransparencyType };

            return new EcotopeWaterTypeProperties<EcotopeWaterType> { Data = ecotopeWaterType };
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(WaterTypeProperties))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is WaterTypeProperties)
            {
                var wtp = (WaterTypeProperties)value;

                // An entry with no data is shown as an empty string rather than as its name.
                if (wtp.Data == null) return "";
                
                return wtp.Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                try
                {
                    var surfaceWaterUnitProperties = TypeUtils.GetField(context.Instance, "propertyObject") as SurfaceWaterUnitProperties;

                    if (surfaceWaterUnitProperties != null)
                    {
                        // The text is resolved by the ToWaterTypeAndCalculationMethod extension
                        // from the unit's method, project and name; only its First item is used
                        // here.
                        var results = text.ToWaterTypeAndCalculationMethod(surfaceWaterUnitProperties.EcologyCalculationMethod,
                            surfaceWaterUnitProperties.WFDProject,
                            surfaceWaterUnitProperties.Name);

                        var waterType = results.First;
                        // A knowledge base WaterType gets the decision tree wrapper; anything else
                        // is cast to EcotopeWaterType, and a failed cast ends in the
                        // ArgumentException below.
                        if (waterType is WaterType)
                        {
                            return new WaterTypeProperties { Data = (WaterType) waterType };
                        }
                        return GetEcotopeWaterTypeProperties((EcotopeWaterType)waterType);
                    }
                }
                catch
                {
                    // Every failure inside the try, including a null context, becomes one
                    // ArgumentException that names the text and does not keep the original
                    // exception.
                    throw new ArgumentException("Can not convert '" + text + "' to type water type");
                }
            }
            // Reached for values that are not strings and when no surface water unit properties
            // are found.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
