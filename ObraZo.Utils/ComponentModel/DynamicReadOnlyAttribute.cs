using System;

namespace ObraZo.Utils.ComponentModel
{
    /// <summary>
    /// The property is read-only in the property grid when the object's
    /// [DynamicReadOnlyValidationMethod] returns true for its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DynamicReadOnlyAttribute : Attribute
    {
    }
}
