using System;

namespace GeoAPI.Extensions.Feature
{
    /// <summary>
    /// Marks a property of a feature class as one of its attributes, shown in attribute tables
    /// beside the attributes held in <see cref="IFeature.Attributes"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FeatureAttributeAttribute : Attribute
    {
    }
}
