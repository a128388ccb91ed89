using System;

namespace ObraZo.Utils.ComponentModel
{
    /// <summary>
    /// Marks a property of a data object that is shown in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGridAttribute : Attribute
    {
    }
}
