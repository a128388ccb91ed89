using System.Collections.Generic;

namespace GeoAPI.Extensions.Feature
{
    /// <summary>
    /// The named attribute values of a feature.
    /// </summary>
    public interface IFeatureAttributeCollection : IDictionary<string, object>
    {
    }
}
