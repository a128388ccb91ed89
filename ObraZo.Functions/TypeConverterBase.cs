using System;
using System.Linq;

namespace ObraZo.Functions
{
    /// <summary>
    /// Base of the type converters for values of type T. Standard names and units are null unless
    /// a converter gives them.
    /// </summary>
    public abstract class TypeConverterBase<T> : ITypeConverter
    {
        public virtual Type ConvertedType
        {
            get { return typeof(T); }
        }

        public abstract Type[] StoreTypes { get; }

        public abstract string[] VariableNames { get; }

        public virtual string[] VariableStandardNames
        {
            get { return new string[StoreTypes.Length]; }
        }

        public virtual string[] VariableUnits
        {
            get { return new string[StoreTypes.Length]; }
        }

        public abstract T ConvertFromStore(object source);

        public abstract object[] ConvertToStore(T source);

        object ITypeConverter.ConvertFromStore(object source)
        {
            return ConvertFromStore(source);
        }

        object[] ITypeConverter.ConvertToStore(object source)
        {
            return ConvertToStore((T) source);
        }
    }
}
