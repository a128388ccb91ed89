using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ObraZo.Utils.Aop;

namespace ObraZo.Utils.Reflection
{
    /// <summary>
    /// Reflection helpers: member names from expressions, generic construction and calls, private
    /// fields and properties, memberwise copies.
    /// </summary>
    public static class TypeUtils
    {
        private const BindingFlags AllInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The name of the member read in the expression: GetMemberName(() => layer.Name) gives
        /// "Name".
        /// </summary>
        public static string GetMemberName<T>(Expression<Func<T>> expression)
        {
            return GetMemberName(expression.Body);
        }

        /// <summary>
        /// The name of the member of TClass read in the expression:
        /// GetMemberName&lt;ICoverage&gt;(c => c.IsEditing) gives "IsEditing".
        /// </summary>
        public static string GetMemberName<TClass>(Expression<Func<TClass, object>> expression)
        {
            return GetMemberName(expression.Body);
        }

        private static string GetMemberName(Expression expression)
        {
            var unary = expression as UnaryExpression;
            if (unary != null)
            {
                return GetMemberName(unary.Operand);
            }
            var member = expression as MemberExpression;
            if (member != null)
            {
                return member.Member.Name;
            }
            var call = expression as MethodCallExpression;
            if (call != null)
            {
                return call.Method.Name;
            }
            throw new ArgumentException("Expression does not read a member: " + expression);
        }

        /// <summary>
        /// A shallow copy made as object.MemberwiseClone does; properties marked
        /// [DoNotCloneWithMemberwiseClone] are set back to their default in the copy.
        /// </summary>
        public static T MemberwiseClone<T>(T instance)
        {
            var memberwiseClone = typeof(object).GetMethod("MemberwiseClone", AllInstanceMembers);
            var clone = (T) memberwiseClone.Invoke(instance, null);

            foreach (var property in instance.GetType().GetProperties(AllInstanceMembers)
                .Where(p => p.CanWrite && Attribute.IsDefined(p, typeof(DoNotCloneWithMemberwiseCloneAttribute), true)))
            {
                var setter = property.GetSetMethod(true);
                if (setter.GetParameters().Length == 1)
                {
                    setter.Invoke(clone, new[] { property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null });
                }
            }
            return clone;
        }

        /// <summary>
        /// The value of a field, public or not, declared in the object's class or a base class.
        /// </summary>
        public static object GetField(object instance, string fieldName)
        {
            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, AllInstanceMembers | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field.GetValue(instance);
                }
            }
            throw new ArgumentException(string.Format("Field {0} not found in {1}", fieldName, instance.GetType()));
        }

        /// <summary>
        /// The value of a property, public or not. With ignoreMissingProperty a property the object
        /// does not have gives null instead of an exception.
        /// </summary>
        public static object GetPropertyValue(object instance, string propertyName, bool ignoreMissingProperty = false)
        {
            var property = instance.GetType().GetProperties(AllInstanceMembers).FirstOrDefault(p => p.Name == propertyName);
            if (property == null)
            {
                if (ignoreMissingProperty)
                {
                    return null;
                }
                throw new ArgumentException(string.Format("Property {0} not found in {1}", propertyName, instance.GetType()));
            }
            return property.GetValue(instance, null);
        }

        /// <summary>
        /// An instance of genericType made for typeArgument: CreateGeneric(typeof(List&lt;&gt;),
        /// typeof(double), 10) is new List&lt;double&gt;(10).
        /// </summary>
        public static object CreateGeneric(Type genericType, Type typeArgument, params object[] arguments)
        {
            return Activator.CreateInstance(genericType.MakeGenericType(typeArgument), arguments);
        }

        /// <summary>
        /// A new List&lt;T&gt; for the item type.
        /// </summary>
        public static IList GetTypedList(Type itemType)
        {
            return (IList) CreateGeneric(typeof(List<>), itemType);
        }

        /// <summary>
        /// Calls the generic method (public or not) of the type, made for typeArgument, on the
        /// instance (null for a static method).
        /// </summary>
        public static object CallGenericMethod(Type type, string methodName, Type typeArgument, object instance, params object[] arguments)
        {
            var method = type.GetMethods(AllInstanceMembers | BindingFlags.Static)
                .First(m => m.Name == methodName && m.IsGenericMethodDefinition && m.GetParameters().Length == arguments.Length);
            try
            {
                return method.MakeGenericMethod(typeArgument).Invoke(instance, arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Whether type is T or derives from or implements T.
        /// </summary>
        public static bool Implements<T>(Type type)
        {
            return typeof(T).IsAssignableFrom(type);
        }

        /// <summary>
        /// The name of the type without the arity of a generic type: List`1 gives "List".
        /// </summary>
        public static string GetDisplayName(this Type type)
        {
            var name = type.Name;
            var index = name.IndexOf('`');
            return index < 0 ? name : name.Substring(0, index);
        }
    }
}
