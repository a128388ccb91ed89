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
        /// An instance of genericType made for the type arguments: typeof(List&lt;&gt;).CreateGeneric(new[] { typeof(int) })
        /// is new List&lt;int&gt;().
        /// </summary>
        public static object CreateGeneric(this Type genericType, Type[] typeArguments, params object[] arguments)
        {
            return Activator.CreateInstance(genericType.MakeGenericType(typeArguments), arguments);
        }
    }
}
