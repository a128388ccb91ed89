/*
 * Holds feature attributes as a name-to-value dictionary that can be serialized and cloned.
 */
using System;
using System.Collections.Generic;
using GeoAPI.Extensions.Feature;

namespace NetTopologySuite.Extensions.Features
{
    /// <summary>
    /// Feature attributes held in a dictionary.
    /// </summary>
    [Serializable]
    public class DictionaryFeatureAttributeCollection : Dictionary<string, object>, IFeatureAttributeCollection, ICloneable
    {
        public DictionaryFeatureAttributeCollection()
        {
        }

        public DictionaryFeatureAttributeCollection(IDictionary<string, object> attributes) : base(attributes)
        {
        }

        /// <summary>
        /// Lets the serializable dictionary base restore its entries when deserialized.
        /// </summary>
        protected DictionaryFeatureAttributeCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// A copy of the collection; values that can be cloned are cloned.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new DictionaryFeatureAttributeCollection();
            foreach (var pair in this)
            {
                var cloneable = pair.Value as ICloneable;
                // Cloneable values are cloned and others are shared, so a mutable value without
                // ICloneable stays common to both collections.
                clone[pair.Key] = cloneable != null ? cloneable.Clone() : pair.Value;
            }
            return clone;
        }
    }
}
