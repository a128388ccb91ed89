/*
 * Restores objects from the bytes the writer produced, in the same layout: a table of types, a
 * header per object, the content of each object, then the kept fields of each root. Every object
 * is created before any content is read, because a value may refer to an object stored later;
 * serialization constructors then run on the filled instances, root fields are set, and
 * deserialization callbacks come last. Entities come from the loadEntity delegate by name and id.
 * Fields are matched by key, so keys the class no longer has are read and dropped, and values that
 * no longer fit their field are logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Reads what <see cref="ObjectGraphWriter"/> wrote: makes all objects first, then fills them,
    /// then sets the fields of the root entities. Entities are taken from the session by their
    /// names and ids. A field that a class no longer has is skipped; one that it has in addition
    /// keeps what its object starts with.
    /// </summary>
    internal class ObjectGraphReader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ObjectGraphReader));

        private readonly Func<string, object, object> loadEntity;
        private readonly List<Type> types = new List<Type>();
        /// <summary>
        /// One array per entry of types, in the order the writer wrote that type's field keys; an
        /// element is null where the class has no field with that key, and the value read for it is
        /// then dropped by SetField.
        /// </summary>
        private readonly List<FieldInfo[]> typeFields = new List<FieldInfo[]>();
        private readonly StreamingContext streamingContext = new StreamingContext(StreamingContextStates.Persistence);
        /// <summary>
        /// Indexed by the ids the writer gave; a Reference value is read as an index into this
        /// array, which is why all objects exist before any content is read.
        /// </summary>
        private object[] objects;
        /// <summary>
        /// Type-table index of each object, recorded by ReadHeader and used by ReadContent to find
        /// that object's fields.
        /// </summary>
        private int[] objectTypeIds;

        /// <param name="loadEntity">Gives the entity of a name and id.</param>
        public ObjectGraphReader(Func<string, object, object> loadEntity)
        {
            this.loadEntity = loadEntity;
        }

        /// <summary>
        /// The objects read besides the roots.
        /// </summary>
        public IList<object> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Sets the saved fields of the root entities, with the objects they held.
        /// </summary>
        public void Read(byte[] bytes)
        {
            var reader = new BinaryReader(new MemoryStream(bytes));
            ReadTypes(reader);

            // First pass: one header per object, creating it empty or from its header alone.
            objects = new object[reader.ReadInt32()];
            objectTypeIds = new int[objects.Length];
            for (var i = 0; i < objects.Length; i++)
            {
                objects[i] = ReadHeader(reader, i);
            }

            var serializationInfos = new Dictionary<int, SerializationInfo>();
            for (var i = 0; i < objects.Length; i++)
            {
                var info = ReadContent(reader, objects[i], typeFields[objectTypeIds[i]]);
                if (info != null)
                {
                    serializationInfos[i] = info;
                }
            }
            // Serialization constructors run only now, because the values in an info may be
            // objects whose own content came later in the stream; each is invoked on the instance
            // already created, so references to it stay valid.
            foreach (var pair in serializationInfos)
            {
                ObjectGraphTypes.GetSerializationConstructor(objects[pair.Key].GetType()).Invoke(objects[pair.Key], new object[] { pair.Value, streamingContext });
            }

            // Each root is a value (an entity, or a Reference for a root that was no entity), then
            // its field count and its key and value pairs.
            var rootCount = reader.ReadInt32();
            for (var i = 0; i < rootCount; i++)
            {
                var root = ReadValue(reader);
                // A root that is null still gets its values read, with an empty map, to keep the
                // stream in step.
                var fieldsByKey = root != null ? ObjectGraphTypes.GetFields(root.GetType()).ToDictionary(ObjectGraphTypes.GetFieldKey) : new Dictionary<string, FieldInfo>();
                var fieldCount = reader.ReadInt32();
                for (var f = 0; f < fieldCount; f++)
                {
                    var key = reader.ReadString();
                    FieldInfo field;
                    fieldsByKey.TryGetValue(key, out field);
                    var value = ReadValue(reader);
                    // Worked case: the loaded entity already has handler A and the saved value is
                    // A + B; removing A and B from A leaves null, and combining gives A + B rather
                    // than A + A + B.
                    if (root != null && field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        // the handlers added while the entity was loaded (e.g. by the folder holding it) stay
                        var handlers = (Delegate) field.GetValue(root);
                        foreach (var handler in value != null ? ((Delegate) value).GetInvocationList() : new Delegate[0])
                        {
                            handlers = Delegate.Remove(handlers, handler);
                        }
                        value = Delegate.Combine(handlers, (Delegate) value);
                    }
                    SetField(root, field, value);
                }
                if (root == null)
                {
                    log.Warn("An entity of the object state is no longer in the project: its fields are skipped");
                }
            }

            // Callbacks come after the roots' fields are set, on the objects only and not on the
            // roots, with a null sender.
            foreach (var callback in objects.OfType<IDeserializationCallback>())
            {
                callback.OnDeserialization(null);
            }
        }

        /// <summary>
        /// Rebuilds the table in the writer's order: a tag 2 entry is an array of an earlier
        /// element type with a rank, a tag 1 entry a generic definition and arguments by earlier
        /// indices, any other a type by assembly name and full name. Each entry ends with its field
        /// keys, mapped to this class's fields.
        /// </summary>
        private void ReadTypes(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                Type type;
                switch (reader.ReadByte())
                {
                    case 2:
                        var elementType = types[reader.ReadInt32()];
                        var rank = reader.ReadInt32();
                        // Rank 1 needs MakeArrayType() to get a vector such as int[];
                        // MakeArrayType(1) would give the distinct type int[*].
                        type = rank == 1 ? elementType.MakeArrayType() : elementType.MakeArrayType(rank);
                        break;
                    case 1:
                        var definition = types[reader.ReadInt32()];
                        var arguments = new Type[reader.ReadInt32()];
                        for (var a = 0; a < arguments.Length; a++)
                        {
                            arguments[a] = types[reader.ReadInt32()];
                        }
                        type = definition.MakeGenericType(arguments);
                        break;
                    default:
                        var assemblyName = reader.ReadString();
                        var typeName = reader.ReadString();
                        // An assembly already loaded under that simple name is used before
                        // Assembly.Load is tried; GetType with true throws when the type cannot be
                        // found.
                        var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName) ??
                                       Assembly.Load(assemblyName);
                        type = assembly.GetType(typeName, true);
                        break;
                }
                types.Add(type);

                // The writer writes no keys for these types, so the count read next is zero for
                // them.
                var fieldsByKey = type.IsGenericTypeDefinition || type.IsArray || type.IsInterface
                                      ? new Dictionary<string, FieldInfo>()
                                      : ObjectGraphTypes.GetFields(type).ToDictionary(ObjectGraphTypes.GetFieldKey);
                var fields = new FieldInfo[reader.ReadInt32()];
                for (var f = 0; f < fields.Length; f++)
                {
                    FieldInfo field;
                    fieldsByKey.TryGetValue(reader.ReadString(), out field);
                    fields[f] = field;
                }
                typeFields.Add(fields);
            }
        }

        /// <summary>
        /// Reads the kind and type index, then creates the object: an array at its saved lengths (a
        /// 2 by 3 array reads rank 2, then 2 and 3), a pen or brush from its saved colours, width
        /// and styles, any other type uninitialized, with no constructor run.
        /// </summary>
        private object ReadHeader(BinaryReader reader, int index)
        {
            var kind = (ObjectKind) reader.ReadByte();
            objectTypeIds[index] = reader.ReadInt32();
            var type = types[objectTypeIds[index]];
            switch (kind)
            {
                case ObjectKind.Array:
                    var lengths = new int[reader.ReadInt32()];
                    for (var i = 0; i < lengths.Length; i++)
                    {
                        lengths[i] = reader.ReadInt32();
                    }
                    return Array.CreateInstance(type.GetElementType(), lengths);
                case ObjectKind.Pen:
                    return new Pen(Color.FromArgb(reader.ReadInt32()), reader.ReadSingle())
                               {
                                   DashStyle = (DashStyle) reader.ReadInt32(),
                                   StartCap = (LineCap) reader.ReadInt32(),
                                   EndCap = (LineCap) reader.ReadInt32(),
                                   LineJoin = (LineJoin) reader.ReadInt32(),
                                   Alignment = (PenAlignment) reader.ReadInt32()
                               };
                case ObjectKind.SolidBrush:
                    return new SolidBrush(Color.FromArgb(reader.ReadInt32()));
                case ObjectKind.HatchBrush:
                    return new HatchBrush((HatchStyle) reader.ReadInt32(), Color.FromArgb(reader.ReadInt32()), Color.FromArgb(reader.ReadInt32()));
                default:
                    return FormatterServices.GetUninitializedObject(type);
            }
        }

        /// <summary>
        /// Fills the object; gives the serialization info of an object given back through its
        /// serialization constructor (called once all objects are filled).
        /// </summary>
        private SerializationInfo ReadContent(BinaryReader reader, object o, FieldInfo[] fields)
        {
            var array = o as Array;
            if (array != null)
            {
                // Primitive arrays were written as raw bytes, so they are copied back in one
                // block.
                if (array.GetType().GetElementType().IsPrimitive)
                {
                    var bytes = reader.ReadBytes(reader.ReadInt32());
                    Buffer.BlockCopy(bytes, 0, array, 0, bytes.Length);
                }
                else
                {
                    // Flat position i is turned into indices, last dimension fastest, the order
                    // foreach used when writing: in a 2 by 3 array, i = 4 gives 4 % 3 = 1, then 4
                    // / 3 = 1 and 1 % 2 = 1, so [1, 1].
                    var indices = new int[array.Rank];
                    for (var i = 0; i < array.Length; i++)
                    {
                        var rest = i;
                        for (var dimension = array.Rank - 1; dimension >= 0; dimension--)
                        {
                            indices[dimension] = rest % array.GetLength(dimension);
                            rest /= array.GetLength(dimension);
                        }
                        array.SetValue(ReadValue(reader), indices);
                    }
                }
                return null;
            }

            var type = o.GetType();
            var kind = ObjectGraphTypes.GetKind(type);
            // Other kinds carry no content; a pen or brush is complete from its header.
            if (kind != ObjectKind.Fields && kind != ObjectKind.Serializable)
            {
                return null;
            }

            SerializationInfo info = null;
            if (kind == ObjectKind.Serializable)
            {
                info = new SerializationInfo(type, new FormatterConverter());
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var name = reader.ReadString();
                    var entryType = types[reader.ReadInt32()];
                    var value = ReadValue(reader);
                    // as a formatter does, a value is given with its own type (read under any type it has)
                    info.AddValue(name, value, value != null ? value.GetType() : entryType);
                }
            }
            // After the info entries come the object's fields, in the order of its type's keys.
            SetFields(reader, o, fields);
            return info;
        }

        private void SetFields(BinaryReader reader, object o, FieldInfo[] fields)
        {
            foreach (var field in fields)
            {
                SetField(o, field, ReadValue(reader));
            }
        }

        /// <summary>
        /// Nothing is set without an object or a matching field, and a null is not put into a
        /// value-type field, which keeps its value; a value of the wrong type is logged and
        /// skipped.
        /// </summary>
        private static void SetField(object o, FieldInfo field, object value)
        {
            if (o == null || field == null || (value == null && field.FieldType.IsValueType))
            {
                return;
            }
            if (value != null && !field.FieldType.IsInstanceOfType(value))
            {
                log.WarnFormat("Saved value of {0}.{1} ({2}) no longer fits: skipped", field.DeclaringType.Name, field.Name, value.GetType().Name);
                return;
            }
            field.SetValue(o, value);
        }

        /// <summary>
        /// Every value starts with a tag byte. Primitives follow inline, objects by index, entities
        /// by name and an id read as a value of its own, enums as a type and an underlying value,
        /// structs as a type and their fields.
        /// </summary>
        private object ReadValue(BinaryReader reader)
        {
            var tag = (ValueTag) reader.ReadByte();
            switch (tag)
            {
                case ValueTag.Null: return null;
                case ValueTag.Reference: return objects[reader.ReadInt32()];
                case ValueTag.Entity:
                    var entityName = reader.ReadString();
                    return loadEntity(entityName, ReadValue(reader));
                case ValueTag.String: return reader.ReadString();
                case ValueTag.Boolean: return reader.ReadBoolean();
                case ValueTag.Byte: return reader.ReadByte();
                case ValueTag.SByte: return reader.ReadSByte();
                case ValueTag.Char: return (char) reader.ReadUInt16();
                case ValueTag.Int16: return reader.ReadInt16();
                case ValueTag.UInt16: return reader.ReadUInt16();
                case ValueTag.Int32: return reader.ReadInt32();
                case ValueTag.UInt32: return reader.ReadUInt32();
                case ValueTag.Int64: return reader.ReadInt64();
                case ValueTag.UInt64: return reader.ReadUInt64();
                case ValueTag.Single: return reader.ReadSingle();
                case ValueTag.Double: return reader.ReadDouble();
                case ValueTag.Decimal: return reader.ReadDecimal();
                case ValueTag.DateTime: return DateTime.FromBinary(reader.ReadInt64());
                case ValueTag.TimeSpan: return new TimeSpan(reader.ReadInt64());
                case ValueTag.Guid: return new Guid(reader.ReadBytes(16));
                // Pointers are not stored: any saved pointer comes back as IntPtr.Zero.
                case ValueTag.IntPtr: return IntPtr.Zero;
                case ValueTag.Culture: return CultureInfo.GetCultureInfo(reader.ReadString());
                case ValueTag.Logger: return LogManager.GetLogger(reader.ReadString(), reader.ReadString());
                case ValueTag.Type: return types[reader.ReadInt32()];
                case ValueTag.Enum:
                    var enumType = types[reader.ReadInt32()];
                    return Enum.ToObject(enumType, ReadValue(reader));
                case ValueTag.Struct:
                    var typeId = reader.ReadInt32();
                    // A struct is boxed uninitialized and its fields are set on the box, which is
                    // what is given back.
                    var boxed = FormatterServices.GetUninitializedObject(types[typeId]);
                    SetFields(reader, boxed, typeFields[typeId]);
                    return boxed;
                case ValueTag.Delegate:
                    return ReadDelegate(reader);
                default:
                    // An unknown tag ends reading with an exception, since the bytes after it
                    // cannot be placed.
                    throw new InvalidOperationException("Unknown value in object state: " + tag);
            }
        }

        /// <summary>
        /// Rebuilds a delegate handler by handler: each has a target, the declaring type, the
        /// method name, its generic arguments and its parameter type names. A handler whose method
        /// is gone, or whose instance method has no target, is dropped with a warning; if none is
        /// left, Delegate.Combine of the empty array gives null.
        /// </summary>
        private Delegate ReadDelegate(BinaryReader reader)
        {
            var delegateType = types[reader.ReadInt32()];
            var count = reader.ReadInt32();
            var handlers = new List<Delegate>();
            for (var i = 0; i < count; i++)
            {
                var target = ReadValue(reader);
                var declaringType = types[reader.ReadInt32()];
                var name = reader.ReadString();
                var genericArguments = new Type[reader.ReadInt32()];
                for (var g = 0; g < genericArguments.Length; g++)
                {
                    genericArguments[g] = types[reader.ReadInt32()];
                }
                var parameterTypes = new string[reader.ReadInt32()];
                for (var p = 0; p < parameterTypes.Length; p++)
                {
                    parameterTypes[p] = reader.ReadString();
                }

                // Only methods declared on that type are searched, matched by name, number of
                // generic arguments and the text of the parameter types; the writer takes those
                // from the generic definition, so M<T>(T x) matches as T.
                var method = declaringType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                          .FirstOrDefault(m => m.Name == name && m.GetGenericArguments().Length == genericArguments.Length &&
                                                               m.GetParameters().Select(pi => pi.ParameterType.ToString()).SequenceEqual(parameterTypes));
                if (method == null || (target == null && !method.IsStatic))
                {
                    log.WarnFormat("Handler {0}.{1} no longer exists: not subscribed again", declaringType.Name, name);
                    continue;
                }
                if (genericArguments.Length > 0)
                {
                    // The method found is a generic definition; it is closed with the saved
                    // arguments before the delegate is made.
                    method = method.MakeGenericMethod(genericArguments);
                }
                // Without a target a static method gives an unbound delegate; with one, the target
                // is passed to the three-argument CreateDelegate.
                handlers.Add(target == null && method.IsStatic
                                 ? Delegate.CreateDelegate(delegateType, method)
                                 : Delegate.CreateDelegate(delegateType, target, method));
            }
            return Delegate.Combine(handlers.ToArray());
        }
    }
}
