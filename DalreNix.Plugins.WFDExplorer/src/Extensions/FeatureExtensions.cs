/*
 * Reads, writes, tests and copies the named attributes of an IFeature, mostly matching names
 * regardless of case. Case-insensitive access first resolves the caller's name to the key actually
 * stored, through GetAttributeName, which throws KeyNotFoundException when nothing matches. It
 * then uses that key on the Attributes dictionary, and the two-argument overloads all take this
 * path. TryGetValue wraps the same read and returns a fallback instead of throwing, while
 * ContainsAttribute only tests for presence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    /// <summary>
    /// Extension methods for Features
    /// </summary>
    public static class FeatureExtensions
    {
        /// <summary>
        /// With ignoreCase the stored key is resolved first, so asking for "depth" returns the
        /// value stored under "Depth"; with ignoreCase false the name is passed on exactly as
        /// given.
        /// </summary>
        [Obsolete("User 'GetValue(this IFeature feature, String attributeName ...')")]
        public static T GetValue<T>(this IFeature feature, string attributeName, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(attributeName) || attributeName.Trim() == "")
            {
                throw new ArgumentException("attributeName");
            }
            string name = ignoreCase ? GetAttributeName(feature, attributeName) : attributeName;
            return FeatureAttributeAccessorHelper.GetAttributeValue<T>(feature, name, true);
        }

        /// <summary>
        /// TryGet the given attrbiute 
        /// </summary>
        /// <typeparam name="T">Type of the attribute value that should be returned</typeparam>
        /// <param name="feature">feature</param>
        /// <param name="attributeName">name of the attribute</param>
        /// <returns>The requested attribute value when found else the default value of the type T</returns>
        public static T TryGetValue<T>(this IFeature feature, string attributeName)
        {
            // default(T) is the fallback, so a missing attribute gives null for reference types
            // and zero or false for value types.
            return TryGetValue(feature, attributeName, default(T));
        }

        /// <summary>
        /// TryGet the given attrbiute 
        /// </summary>
        /// <typeparam name="T">Type of the attribute value that should be returned</typeparam>
        /// <param name="feature">feature</param>
        /// <param name="attributeName">name of the attribute</param>
        /// <param name="defaultValue">the default value </param>
        /// <returns>The requested attribute value when found else the given default value</returns>
        public static T TryGetValue<T>(this IFeature feature, string attributeName, T defaultValue)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            try
            {
                var keys = feature.Attributes.Keys;
                // Keys and the name are both lowered before comparing, so presence is tested
                // without regard to case before the case-insensitive read.
                if (keys.Select(k => k.ToLower()).Contains(attributeName.ToLower()))
                {
                    // Any exception from this read, such as a failure to convert the stored value
                    // to T, is swallowed by the empty catch, and the default value is returned
                    // instead.
                    return GetValue<T>(feature, attributeName, true);
                }
            }
            catch (Exception)
            {}
            return defaultValue;
        }
        public static T GetValue<T>(this IFeature feature, string attributeName)
        {
            // Always resolves the name case-insensitively, so a missing attribute throws
            // KeyNotFoundException from GetAttributeName.
            return feature.GetValue<T>(attributeName, true);
        }
        public static Object GetValue(this IFeature feature, string attributeName)
        {
            return  feature.GetValue<object>(attributeName, true);
        }

        public static void SetValue<T>(this IFeature feature, string attributeName, bool ignoreCase, T value)
        {
            // With ignoreCase the name must already exist, because GetAttributeName throws for an
            // unknown name, so only an existing attribute is overwritten under its stored key;
            // without ignoreCase the dictionary indexer adds a new key or replaces an existing
            // one.
            string name = ignoreCase ? GetAttributeName(feature, attributeName) : attributeName;
            feature.Attributes[name] = value;
        }

        public static void SetValue<T>(this IFeature feature, string attributeName,  T value)
        {
            // Defaults to ignoreCase true, so this overload cannot create a new attribute.
            feature.SetValue(attributeName, true, value);
        }

        private static string GetAttributeName(IFeature feature, string name)
        {
            // FirstOrDefault yields the default KeyValuePair, with a null key and a null value,
            // when no key matches.
            var attribute = feature.Attributes.FirstOrDefault(kvp => kvp.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            //test if non-existant
            if (attribute.Equals(default(KeyValuePair<string, object>)))
            {
                throw new KeyNotFoundException(string.Format("key {0} not found", name));
            }

            return attribute.Key;
        }


        public static bool ContainsAttribute(this IFeature feature, string attributeName, bool ignoreCase)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            if (attributeName == null)
            {
                throw new ArgumentNullException("attributeName");
            }

            if (ignoreCase)
            {
                var kvp = feature.Attributes.FirstOrDefault(k => k.Key.Equals(attributeName, StringComparison.InvariantCultureIgnoreCase));
                // A default pair, with a null key, means no key matched the name in any casing.
                if (kvp.Equals(default(KeyValuePair<string, object>)))
                {
                    return false;
                }
                else return true;
            }
            else
            {
                return feature.Attributes.ContainsKey(attributeName);
            }

        }

        public static bool ContainsAttribute(this IFeature feature, string attributeName)
        {
            return  feature.ContainsAttribute(attributeName, true);
        }

        [Obsolete("Use 'Any DBNull' methods")]
        public static bool IsDBNull(this IFeature feature, string attributeName)
        {
            return IsDBNull(feature, attributeName, true);
        }

        [Obsolete("Use 'Any DBNull' methods")]
        public static bool IsDBNull(this IFeature feature, string attributeName, bool ignoreCase)
        {
            string name = ignoreCase ? GetAttributeName(feature, attributeName) : attributeName;
            // DBNull.Value is a single shared instance, so a reference comparison identifies it.
            return feature.Attributes[name] == DBNull.Value;
        }

        public static void CopyAttributes(this IFeature sourceFeature, IFeature targetFeature)
        {
            if (sourceFeature == null)
            {
                throw new ArgumentNullException("sourceFeature");
            }
            if (targetFeature == null)
            {
                throw new ArgumentNullException("targetFeature");
            }

            IDictionary<string, object> targetFeatureAttributes = targetFeature.Attributes;

            foreach (KeyValuePair<string, object> attributeKeyValuePair in sourceFeature.Attributes)
            {
                // Keys are matched exactly, so source values overwrite target values under the
                // same key, target-only attributes are kept, and a key differing only in case is
                // added as a separate attribute.
                if(!targetFeatureAttributes.ContainsKey(attributeKeyValuePair.Key))
                {
                    targetFeatureAttributes.Add(new KeyValuePair<string, object>(attributeKeyValuePair.Key, attributeKeyValuePair.Value));
                }
                else
                {
                    targetFeatureAttributes[attributeKeyValuePair.Key] = attributeKeyValuePair.Value;
                }
            }

        }
    }
}
