using System;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Tells which object properties class shows objects of a type in the property grid.
    /// </summary>
    public class PropertyInfo
    {
        public Type ObjectType { get; set; }

        /// <summary>
        /// An IObjectProperties type with a constructor without arguments, or (a property page of
        /// the older plugins) a type whose constructor takes the object.
        /// </summary>
        public Type PropertyType { get; set; }

        /// <summary>
        /// Runs after the object properties were made and their Data set.
        /// </summary>
        public Action<object> AfterCreate { get; set; }

        /// <summary>
        /// The object properties of the data.
        /// </summary>
        public object CreateObjectProperties(object data)
        {
            if (!typeof(IObjectProperties).IsAssignableFrom(PropertyType))
            {
                var propertyPage = Activator.CreateInstance(PropertyType, data);
                if (AfterCreate != null)
                {
                    AfterCreate(propertyPage);
                }
                return propertyPage;
            }

            var objectProperties = (IObjectProperties) Activator.CreateInstance(PropertyType);
            objectProperties.Data = data;
            if (AfterCreate != null)
            {
                AfterCreate(objectProperties);
            }
            return objectProperties;
        }
    }

    /// <summary>
    /// Objects of type TObject are shown through a TProperty.
    /// </summary>
    public class PropertyInfo<TObject, TProperty> : PropertyInfo where TProperty : IObjectProperties, new()
    {
        private Action<TProperty> afterCreate;

        public PropertyInfo()
        {
            ObjectType = typeof(TObject);
            PropertyType = typeof(TProperty);
        }

        public new Action<TProperty> AfterCreate
        {
            get { return afterCreate; }
            set
            {
                afterCreate = value;
                base.AfterCreate = value == null ? (Action<object>) null : o => value((TProperty) o);
            }
        }
    }
}
