using System;
using System.ComponentModel;
using System.Linq;

namespace ObraZo.Utils
{
    /// <summary>
    /// Type converter that shows the properties of an object in the property grid in their
    /// [PropertyOrder] (then by name), expandable when the object is a property of another.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = TypeDescriptor.GetProperties(value, attributes).Cast<PropertyDescriptor>()
                                           .OrderBy(p => GetOrder(p))
                                           .ThenBy(p => p.DisplayName)
                                           .ToArray();
            return new PropertyDescriptorCollection(properties).Sort(properties.Select(p => p.Name).ToArray());
        }

        private static int GetOrder(PropertyDescriptor property)
        {
            var order = property.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();
            return order != null ? order.Order : int.MaxValue;
        }
    }
}
