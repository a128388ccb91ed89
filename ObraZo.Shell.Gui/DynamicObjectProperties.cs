/*
 * A property grid adapter that answers every ICustomTypeDescriptor query by asking TypeDescriptor
 * about the wrapped object in data. The grid therefore shows that object's attributes, properties,
 * events, converter and editors, not those of this wrapper.
 */
using System;
using System.ComponentModel;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Shows the browsable properties of any object in the property grid, as the object itself
    /// gives them.
    /// </summary>
    public class DynamicObjectProperties : ObjectProperties<object>, ICustomTypeDescriptor
    {
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(data);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(data);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(data);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(data);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(data);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(data);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(data, editorBaseType);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(data);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(data, attributes);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Each call asks TypeDescriptor again, so the properties follow whatever object data
            // holds at that moment.
            return TypeDescriptor.GetProperties(data);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(data, attributes);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The descriptors come from data, so the grid must apply them to data when it reads or
            // writes values, not to this wrapper.
            return data;
        }
    }
}
