using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace ObraZo.Utils
{
    /// <summary>
    /// A display name read from a resource: the string <c>resourceName</c> of the resources class
    /// <c>resourceType</c> (a Resources designer class with a static ResourceManager).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Event)]
    public class ResourcesDisplayNameAttribute : DisplayNameAttribute
    {
        public ResourcesDisplayNameAttribute(Type resourceType, string resourceName)
            : base(ResourceText.Get(resourceType, resourceName))
        {
        }
    }

    /// <summary>
    /// Reads a string of a resources designer class by its name.
    /// </summary>
    internal static class ResourceText
    {
        public static string Get(Type resourceType, string resourceName)
        {
            var property = resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var manager = property != null ? property.GetValue(null, null) as ResourceManager : null;
            var text = manager != null ? manager.GetString(resourceName) : null;
            return text ?? resourceName;
        }
    }
}
