using System;

namespace ObraZo.Functions
{
    /// <summary>
    /// Converts values of a type a store can not keep (ConvertedType) into values of types it can
    /// (StoreTypes, one stored variable each, named VariableNames, with a standard name and unit
    /// per stored variable) and back.
    /// </summary>
    public interface ITypeConverter
    {
        Type ConvertedType { get; }

        Type[] StoreTypes { get; }

        string[] VariableNames { get; }

        string[] VariableStandardNames { get; }

        string[] VariableUnits { get; }

        /// <summary>
        /// One value per store type.
        /// </summary>
        object[] ConvertToStore(object source);

        /// <summary>
        /// The value from its stored parts (an array with one value per store type).
        /// </summary>
        object ConvertFromStore(object source);
    }
}
