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
        /// Only data for which it returns true is shown through this property info; none: all.
        /// </summary>
        public Func<object, bool> AdditionalDataCheck { get; set; }

        /// <summary>
        /// The object whose properties are shown for the data; none: the data itself.
        /// </summary>
        public Func<object, object> GetObjectPropertiesData { get; set; }

        /// <summary>
        /// The object properties of the data.
        /// </summary>
        public object CreateObjectProperties(object data)
        {
            if (GetObjectPropertiesData != null)
            {
                data = GetObjectPropertiesData(data);
            }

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
        private Func<TObject, bool> additionalDataCheck;
        private Func<TObject, object> getObjectPropertiesData;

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

        public new Func<TObject, bool> AdditionalDataCheck
        {
            get { return additionalDataCheck; }
            set
            {
                additionalDataCheck = value;
                base.AdditionalDataCheck = value == null ? (Func<object, bool>) null : o => value((TObject) o);
            }
        }

        public new Func<TObject, object> GetObjectPropertiesData
        {
            get { return getObjectPropertiesData; }
            set
            {
                getObjectPropertiesData = value;
                base.GetObjectPropertiesData = value == null ? (Func<object, object>) null : o => value((TObject) o);
            }
        }
    }
}
