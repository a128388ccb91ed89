using System;
using System.ComponentModel;

namespace ObraZo.Utils
{
    /// <summary>
    /// A property grid category read from a resource (see <see cref="ResourcesDisplayNameAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        private readonly Type resourceType;

        public ResourcesCategoryAttribute(Type resourceType, string resourceName) : base(resourceName)
        {
            this.resourceType = resourceType;
        }

        protected override string GetLocalizedString(string value)
        {
            return ResourceText.Get(resourceType, value);
        }
    }
}
