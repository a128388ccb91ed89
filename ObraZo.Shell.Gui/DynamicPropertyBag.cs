/*
 * Wraps an object for a property grid. GetProperties gets the object's properties from
 * TypeDescriptor, wraps each one in a DynamicPropertyDescriptor and sorts them. The wrapper sends
 * every value access to the owner that GetPropertyOwner reports. Each time the grid asks, it adds
 * to IsReadOnly a check that finds a validation method on the object by reflection and calls it
 * with the property name. The remaining descriptor members go straight to TypeDescriptor for the
 * wrapped object.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ObraZo.Utils;
using ObraZo.Utils.ComponentModel;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Shows object properties in the property grid in their [PropertyOrder] (then by name), with
    /// each [DynamicReadOnly] property read-only while the object's
    /// [DynamicReadOnlyValidationMethod] says so.
    /// </summary>
    public class DynamicPropertyBag : ICustomTypeDescriptor
    {
        /// <summary>
        /// The object whose properties are shown; it is set once in the constructor.
        /// </summary>
        private readonly object propertyObject;

        public DynamicPropertyBag(object propertyObject)
        {
            this.propertyObject = propertyObject;
        }

        public object PropertyObject
        {
            get { return propertyObject; }
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Sorted by PropertyOrder value, with properties that have none placed last
            // (int.MaxValue) and ties broken by display name. For example, C with order 1, A with
            // order 2 and B with none give C, A, B.
            var properties = TypeDescriptor.GetProperties(propertyObject, attributes).Cast<PropertyDescriptor>()
                                           .Select(p => (PropertyDescriptor) new DynamicPropertyDescriptor(this, p))
                                           .OrderBy(p => GetOrder(p))
                                           .ThenBy(p => p.DisplayName)
                                           .ToArray();
            return new PropertyDescriptorCollection(properties);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // A null filter asks TypeDescriptor for every property.
            return GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // An object that describes itself may name another object as the owner of a property,
            // and that answer is passed on. Otherwise the object itself owns every property.
            var customTypeDescriptor = propertyObject as ICustomTypeDescriptor;
            return customTypeDescriptor != null ? customTypeDescriptor.GetPropertyOwner(pd) : propertyObject;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(propertyObject);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(propertyObject);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(propertyObject);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(propertyObject);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(propertyObject);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(propertyObject);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(propertyObject, editorBaseType);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(propertyObject);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(propertyObject, attributes);
        }

        public override string ToString()
        {
            // The grid shows the wrapped object's text, not this bag's type name.
            return propertyObject.ToString();
        }

        private static int GetOrder(PropertyDescriptor property)
        {
            // Only the first PropertyOrder attribute on a property counts.
            var order = property.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();
            return order != null ? order.Order : int.MaxValue;
        }

        /// <summary>
        /// Whether the [DynamicReadOnly] property is read-only now, by the object's validation method.
        /// </summary>
        private bool IsDynamicReadOnly(PropertyDescriptor property)
        {
            // Properties without DynamicReadOnly skip the reflection below entirely.
            if (!property.Attributes.OfType<DynamicReadOnlyAttribute>().Any())
            {
                return false;
            }
            // Looked up on every call: the first instance method, public or not, that carries
            // DynamicReadOnlyValidationMethod. With no such method, the property stays editable.
            var method = propertyObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                                       .FirstOrDefault(m => m.GetCustomAttributes(typeof(DynamicReadOnlyValidationMethodAttribute), true).Any());
            // The method must take one string argument and return bool; otherwise Invoke or the
            // unboxing cast throws.
            return method != null && (bool) method.Invoke(propertyObject, new object[] { property.Name });
        }

        /// <summary>
        /// A descriptor that keeps the wrapped descriptor's name and attributes through
        /// base(property) but routes every value operation through the bag.
        /// </summary>
        private class DynamicPropertyDescriptor : PropertyDescriptor
        {
            private readonly DynamicPropertyBag bag;
            private readonly PropertyDescriptor property;

            public DynamicPropertyDescriptor(DynamicPropertyBag bag, PropertyDescriptor property) : base(property)
            {
                this.bag = bag;
                this.property = property;
            }

            public override Type ComponentType
            {
                get { return property.ComponentType; }
            }

            public override bool IsReadOnly
            {
                // Read-only if the wrapped descriptor says so, or if the object's validation
                // method says so at this moment.
                get { return property.IsReadOnly || bag.IsDynamicReadOnly(property); }
            }

            public override Type PropertyType
            {
                get { return property.PropertyType; }
            }

            public override object GetValue(object component)
            {
                // The component argument is ignored: values always come from the owner the bag
                // reports, so the descriptor gives the same result whatever the grid passes in.
                return property.GetValue(bag.GetPropertyOwner(property));
            }

            public override void SetValue(object component, object value)
            {
                property.SetValue(bag.GetPropertyOwner(property), value);
            }

            public override bool CanResetValue(object component)
            {
                return property.CanResetValue(bag.GetPropertyOwner(property));
            }

            public override void ResetValue(object component)
            {
                property.ResetValue(bag.GetPropertyOwner(property));
            }

            public override bool ShouldSerializeValue(object component)
            {
                return property.ShouldSerializeValue(bag.GetPropertyOwner(property));
            }
        }
    }
}
