using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using GeoAPI.Extensions.Feature;

namespace NetTopologySuite.Extensions.Features
{
    /// <summary>
    /// Reads the attributes of a feature: the properties of its class marked with
    /// <see cref="FeatureAttributeAttribute"/> and the values in its <see cref="IFeature.Attributes"/>.
    /// </summary>
    public static class FeatureAttributeAccessorHelper
    {
        /// <summary>
        /// The value of the attribute <paramref name="name"/>: a [FeatureAttribute] property of the
        /// feature's class, else an entry of its attribute collection. When neither holds it,
        /// <paramref name="throwOnNotFound"/> tells whether to throw or return the default of T.
        /// </summary>
        public static T GetAttributeValue<T>(IFeature feature, string name, bool throwOnNotFound)
        {
            var property = GetFeatureAttributeProperties(feature.GetType()).FirstOrDefault(p => p.Name == name);
            if (property != null)
            {
                return ConvertValue<T>(property.GetValue(feature, null));
            }

            if (feature.Attributes != null && feature.Attributes.ContainsKey(name))
            {
                return ConvertValue<T>(feature.Attributes[name]);
            }

            if (throwOnNotFound)
            {
                throw new ArgumentOutOfRangeException("name", string.Format("Attribute {0} not found", name));
            }
            return default(T);
        }

        /// <summary>
        /// The names of the [FeatureAttribute] properties of the type, in declaration order.
        /// </summary>
        public static IEnumerable<string> GetAttributeNames(Type featureType)
        {
            return GetFeatureAttributeProperties(featureType).Select(p => p.Name);
        }

        /// <summary>
        /// The display name of an attribute property ([DisplayName]), else its name.
        /// </summary>
        public static string GetAttributeDisplayName(Type featureType, string attributeName)
        {
            var property = GetFeatureAttributeProperties(featureType).FirstOrDefault(p => p.Name == attributeName);
            if (property == null)
            {
                return attributeName;
            }
            var displayName = property.GetCustomAttributes(typeof (DisplayNameAttribute), true).OfType<DisplayNameAttribute>().FirstOrDefault();
            return displayName != null ? displayName.DisplayName : attributeName;
        }

        /// <summary>
        /// The [FeatureAttribute] properties of the type.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetFeatureProperties(this Type featureType)
        {
            return GetFeatureAttributeProperties(featureType);
        }

        private static IEnumerable<PropertyInfo> GetFeatureAttributeProperties(Type featureType)
        {
            // An overriding property carries the attribute itself, so each name is taken once.
            return featureType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                              .Where(p => p.GetIndexParameters().Length == 0 &&
                                          p.GetCustomAttributes(typeof (FeatureAttributeAttribute), true).Any())
                              .GroupBy(p => p.Name)
                              .Select(g => g.First());
        }

        private static T ConvertValue<T>(object value)
        {
            if (value == null || value is T)
            {
                return (T) value;
            }
            return (T) Convert.ChangeType(value, typeof (T));
        }
    }
}
