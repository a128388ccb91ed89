using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// How an object is kept in an object graph (see <see cref="ObjectState"/>).
    /// </summary>
    internal enum ObjectKind
    {
        /// <summary>Its fields (all fields of the project's own classes; the serializable fields of framework classes).</summary>
        Fields,
        /// <summary>What its ISerializable.GetObjectData gives, given back through its serialization constructor.</summary>
        Serializable,
        Array,
        Pen,
        SolidBrush,
        HatchBrush
    }

    /// <summary>
    /// The value tags of an object graph.
    /// </summary>
    internal enum ValueTag : byte
    {
        Null, Reference, Entity, String, Boolean, Byte, SByte, Char, Int16, UInt16, Int32, UInt32, Int64, UInt64,
        Single, Double, Decimal, DateTime, TimeSpan, Guid, Enum, Type, Struct, Delegate, IntPtr, Culture, Logger
    }

    /// <summary>
    /// What an object graph knows of types: which objects it keeps and how, and the fields it keeps
    /// of them.
    /// </summary>
    internal static class ObjectGraphTypes
    {
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> transientTypes = new Dictionary<Type, bool>();
        private static readonly Type[] serializationConstructorParameters = { typeof(SerializationInfo), typeof(StreamingContext) };

        public const BindingFlags DeclaredInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool IsFramework(Type type)
        {
            var name = type.Assembly.GetName().Name;
            return name == "mscorlib" || name == "System" || name.StartsWith("System.") || name.StartsWith("Microsoft.") ||
                   name == "WindowsBase" || name.StartsWith("Presentation");
        }

        /// <summary>
        /// Objects that are no data and are not kept (a reference to one is kept as null): those of
        /// framework classes that cannot be serialized (controls, components, threads, streams,
        /// graphics) or derive from one, and the objects of the logging and persistence libraries.
        /// </summary>
        public static bool IsTransient(Type type)
        {
            lock (transientTypes)
            {
                bool transient;
                if (!transientTypes.TryGetValue(type, out transient))
                {
                    transient = GetKindOfDrawingObject(type) == null &&
                                (type.Namespace != null && (type.Namespace.StartsWith("log4net") || type.Namespace.StartsWith("NHibernate")) ||
                                 Hierarchy(type).Any(t => t != typeof(object) && IsFramework(t) && !t.IsSerializable));
                    transientTypes[type] = transient;
                }
                return transient;
            }
        }

        /// <summary>
        /// Values written in place: primitives, strings, enums, types, cultures, loggers (by name).
        /// </summary>
        public static bool IsInlineValue(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ||
                   type == typeof(TimeSpan) || type == typeof(Guid) || typeof(Type).IsAssignableFrom(type) ||
                   type == typeof(System.Globalization.CultureInfo) || typeof(log4net.ILog).IsAssignableFrom(type);
        }

        /// <summary>
        /// Objects of compiler-made classes holding the variables of anonymous methods; they are
        /// kept with a handler that is kept.
        /// </summary>
        public static bool IsClosure(Type type)
        {
            return type.IsDefined(typeof(CompilerGeneratedAttribute), false) || type.Name.Contains("<>");
        }

        public static ObjectKind GetKind(Type type)
        {
            if (type.IsArray)
            {
                return ObjectKind.Array;
            }
            var drawingKind = GetKindOfDrawingObject(type);
            if (drawingKind != null)
            {
                return drawingKind.Value;
            }
            return typeof(ISerializable).IsAssignableFrom(type) && GetSerializationConstructor(type) != null ? ObjectKind.Serializable : ObjectKind.Fields;
        }

        /// <summary>
        /// The serialization constructor of the type, else of its nearest base class having one.
        /// </summary>
        public static ConstructorInfo GetSerializationConstructor(Type type)
        {
            return Hierarchy(type).Select(t => t.GetConstructor(DeclaredInstanceMembers, null, serializationConstructorParameters, null)).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// The fields kept of an object of the type: all its instance fields, only the serializable
        /// ones of framework classes. Of a type kept as serializable only the fields of the classes
        /// derived from the class whose serialization constructor gives it back.
        /// </summary>
        public static FieldInfo[] GetFields(Type type)
        {
            lock (fields)
            {
                FieldInfo[] typeFields;
                if (!fields.TryGetValue(type, out typeFields))
                {
                    var classes = Hierarchy(type).ToList();
                    if (!type.IsArray && GetKind(type) == ObjectKind.Serializable)
                    {
                        classes = classes.TakeWhile(t => t != GetSerializationConstructor(type).DeclaringType).ToList();
                    }
                    typeFields = classes.SelectMany(t => t.GetFields(DeclaredInstanceMembers))
                                        .Where(f => !(IsFramework(f.DeclaringType) && f.IsNotSerialized))
                                        .ToArray();
                    fields[type] = typeFields;
                }
                return typeFields;
            }
        }

        public static string GetFieldKey(FieldInfo field)
        {
            return field.DeclaringType.Name + "." + field.Name;
        }

        private static ObjectKind? GetKindOfDrawingObject(Type type)
        {
            if (type == typeof(Pen))
            {
                return ObjectKind.Pen;
            }
            if (type == typeof(SolidBrush))
            {
                return ObjectKind.SolidBrush;
            }
            if (type == typeof(HatchBrush))
            {
                return ObjectKind.HatchBrush;
            }
            return null;
        }

        private static IEnumerable<Type> Hierarchy(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                yield return t;
            }
        }
    }
}
