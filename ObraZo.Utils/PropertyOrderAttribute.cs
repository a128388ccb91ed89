using System;

namespace ObraZo.Utils
{
    /// <summary>
    /// The place of a property among the properties of its category in the property grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }
}
