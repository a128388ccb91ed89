using System;
using System.ComponentModel;

namespace ObraZo.Utils
{
    /// <summary>
    /// A description read from a resource (see <see cref="ResourcesDisplayNameAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ResourcesDescriptionAttribute : DescriptionAttribute
    {
        public ResourcesDescriptionAttribute(Type resourceType, string resourceName)
            : base(ResourceText.Get(resourceType, resourceName))
        {
        }
    }
}
