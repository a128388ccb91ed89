using System;

namespace ObraZo.Utils.Reflection
{
    /// <summary>
    /// TypeUtils helpers called on the type itself.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Whether type is, derives from or implements baseType; false for no baseType.
        /// </summary>
        public static bool Implements(this Type type, Type baseType)
        {
            return baseType != null && baseType.IsAssignableFrom(type);
        }

        /// <summary>
        /// Whether the type is a number type (whole or floating point, nullable or not).
        /// </summary>
        public static bool IsNumericalType(this Type type)
        {
            var valueType = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An instance of genericType made for the type arguments: typeof(List&lt;&gt;).CreateGeneric(new[] { typeof(int) })
        /// is new List&lt;int&gt;().
        /// </summary>
        public static object CreateGeneric(this Type genericType, Type[] typeArguments, params object[] arguments)
        {
            return Activator.CreateInstance(genericType.MakeGenericType(typeArguments), arguments);
        }
    }
}
