/*
 * Resolves a water type name to a water type from a project's supported lists and picks the
 * ecology calculation method that goes with it. The project supplies one list for regional
 * knowledge rules and one for ecotopes. The caller's preferred method is searched first, the other
 * method's list only when the caller allows it, and the preferred list's "Unknown" entry serves as
 * the last resort. A result taken from the other list is logged as an error and paired with the
 * other method.
 */
using System;
using System.Linq;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
	/// <summary>
	/// Extension methods related to translating from one representation to another
	/// </summary>
	public static class WaterTypeTranslationExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WaterTypeTranslationExtensions));

        /// <summary>
        /// Translates a WaterType name into a strongly typed IWaterType
        /// </summary>
		/// <param name="waterTypeName"></param>
        /// <param name="preferredEcologyCalculationMethod"></param>
        /// <param name="wfdProject"></param>
        /// <param name="surfaceWaterUnitName">Display only</param>
        /// <param name="searchInWaterTypesOfOtherCalculationMethods">Search in WaterTypes of other CalcMethods</param>
        /// <returns></returns>
        public static ObraZo.Utils.Tuple<IWaterType, EcologyCalculationMethod> ToWaterTypeAndCalculationMethod(
			this string waterTypeName,
            EcologyCalculationMethod preferredEcologyCalculationMethod, 
            IWFDProject wfdProject,
            string surfaceWaterUnitName,
			bool searchInWaterTypesOfOtherCalculationMethods = false)
        {
			if (string.IsNullOrEmpty(waterTypeName) || waterTypeName.Trim() == "")
            {
				throw new ArgumentException(waterTypeName);
            }

            var regionalKnowledgeRulesWaterTypes = wfdProject.KnowledgeBaseModel.SupportedWaterTypes;
            var ecotopesWaterTypes = wfdProject.SupportedEcotopeWaterTypes;

            // Only these two methods are keys, so any other preferred method fails in
            // GetAlternativeCalculationMethod before a lookup.
            var waterTypeDictionary = new System.Collections.Generic.Dictionary<EcologyCalculationMethod, System.Collections.Generic.IEnumerable<IWaterType>>
            {
                { EcologyCalculationMethod.RegionalKnowledgeRules, regionalKnowledgeRulesWaterTypes },
                { EcologyCalculationMethod.Ecotopes, ecotopesWaterTypes.OfType<IWaterType>() }
            };

            //in case the preferredCalculationMethod isn't available use the other..
            var alternativeEcologyCalculationMethod = GetAlternativeCalculationMethod(preferredEcologyCalculationMethod);

            var waterType = GetWaterType(waterTypeDictionary[preferredEcologyCalculationMethod], waterTypeDictionary[alternativeEcologyCalculationMethod], waterTypeName, searchInWaterTypesOfOtherCalculationMethods);

            // This holds only when the name was found in the other method's list, since the
            // fallback "Unknown" also comes from the preferred list.
            if (!waterTypeDictionary[preferredEcologyCalculationMethod].Contains(waterType))
            {
                var enumConvertor = new EnumDescriptionAttributeTypeConverter(typeof(EcologyCalculationMethod));
                // Both methods are turned into strings by the enum converter for the log message,
                // which also names the surface water unit and the water type found.
                var preferred = enumConvertor.ConvertTo(null, null, preferredEcologyCalculationMethod, typeof(string));
                var alternative = enumConvertor.ConvertTo(null, null, alternativeEcologyCalculationMethod, typeof(string));               
                Log.ErrorFormat(Resources.WaterTypeTranslationExtensions_ToWaterTypeAndCalculationMethod_Invalid_wfdtype_modeltype_combination, surfaceWaterUnitName, waterType, preferred, alternative);
            }

	        // Example: preferred Ecotopes and a name found only among the regional knowledge rules
	        // types gives that type with RegionalKnowledgeRules when searching others is allowed,
	        // and the ecotopes "Unknown" type with Ecotopes when it is not.
	        return new ObraZo.Utils.Tuple<IWaterType, EcologyCalculationMethod>()
	               	{
	               		First = waterType,
						Second = (!searchInWaterTypesOfOtherCalculationMethods) || waterTypeDictionary[preferredEcologyCalculationMethod].Contains(waterType) ? preferredEcologyCalculationMethod : alternativeEcologyCalculationMethod
					};
	    }

		private static EcologyCalculationMethod GetAlternativeCalculationMethod(EcologyCalculationMethod preferredEcologyCalculationMethod)
		{
			// Swaps between the only two methods the lookup dictionary knows.
			switch (preferredEcologyCalculationMethod)
			{
				case EcologyCalculationMethod.RegionalKnowledgeRules:
					return EcologyCalculationMethod.Ecotopes;
				case EcologyCalculationMethod.Ecotopes:
					return EcologyCalculationMethod.RegionalKnowledgeRules;
				default:
					throw new ArgumentOutOfRangeException("preferredEcologyCalculationMethod");
			}
		}

		private static IWaterType GetWaterType(System.Collections.Generic.IEnumerable<IWaterType> waterTypes, System.Collections.Generic.IEnumerable<IWaterType> reserveWaterTypes, string waterTypeName, bool searchAlternative)
		{
			IWaterType waterType;
			// Names are compared case-insensitively with the invariant culture, and the first
			// match wins.
			waterType = waterTypes.FirstOrDefault(wt => wt.Name.Equals(waterTypeName, StringComparison.InvariantCultureIgnoreCase));
			if (waterType != null)
			{
				return waterType;
			}

			if (searchAlternative)
			{
				waterType = reserveWaterTypes.FirstOrDefault(wt => wt.Name.Equals(waterTypeName, StringComparison.InvariantCultureIgnoreCase));
				if (waterType != null)
				{
					return waterType;
				}
			}

			// First throws InvalidOperationException when the preferred list has no type named
			// "Unknown".
			return waterTypes.First(wt => wt.Name.Equals("Unknown", StringComparison.InvariantCultureIgnoreCase));
		}
	}
}
