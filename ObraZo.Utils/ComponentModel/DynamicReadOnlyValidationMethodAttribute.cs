using System;

namespace ObraZo.Utils.ComponentModel
{
    /// <summary>
    /// Marks the method (bool Method(string propertyName)) that tells whether a [DynamicReadOnly]
    /// property is read-only now.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DynamicReadOnlyValidationMethodAttribute : Attribute
    {
    }
}
