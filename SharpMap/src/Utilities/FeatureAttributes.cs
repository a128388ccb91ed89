using System;
using System.Reflection;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;

namespace SharpMap.Utilities
{
    /// <summary>
    /// Reads an attribute of a feature for themes and labels: a feature attribute (property marked
    /// as such, or entry of its attribute collection), else a public property of that name.
    /// </summary>
    public static class FeatureAttributes
    {
        /// <summary>
        /// The value; null when the feature has no such attribute.
        /// </summary>
        public static object GetValue(IFeature feature, string name)
        {
            if (feature == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            var value = FeatureAttributeAccessorHelper.GetAttributeValue<object>(feature, name, false);
            if (value != null)
            {
                return value;
            }
            var property = feature.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.GetIndexParameters().Length == 0 ? property.GetValue(feature, null) : null;
        }

        /// <summary>
        /// The value as a number; NaN when missing or not a number.
        /// </summary>
        public static double GetNumericalValue(IFeature feature, string name)
        {
            var value = GetValue(feature, name);
            if (value == null || value is string)
            {
                return double.NaN;
            }
            try
            {
                return Convert.ToDouble(value);
            }
            catch (InvalidCastException)
            {
                return double.NaN;
            }
        }
    }
}
