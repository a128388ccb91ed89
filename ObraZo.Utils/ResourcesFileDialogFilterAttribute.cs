using System;

namespace ObraZo.Utils
{
    /// <summary>
    /// The filter of the file dialog that edits a file name property, read from a resource (see
    /// <see cref="ResourcesDisplayNameAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ResourcesFileDialogFilterAttribute : Attribute
    {
        public ResourcesFileDialogFilterAttribute(Type resourceType, string resourceName)
        {
            Filter = ResourceText.Get(resourceType, resourceName);
        }

        public string Filter { get; private set; }
    }
}
