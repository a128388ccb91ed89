/*
 * Turns the fields of root entities and everything they hold into bytes that the reader restores.
 * Collect must run first: it walks the graph breadth-first from the roots' fields, gives each
 * reference object one id by identity, leaves out entities of the session, inline values and
 * transient types, and sets delegates aside until the end, when closures whose captured values are
 * all kept are added. Write, given the same roots, then writes a header for every object, the
 * content of every object and each root's fields. Types are numbered as they are met, and their
 * table goes in front of the body.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using NHibernate.Engine;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Writes the fields of root entities and everything they hold, as they are: each object once
    /// (shared and cyclic references stay so), entities of the session as references to their rows,
    /// handlers of events only when their object is kept too.
    /// </summary>
    internal class ObjectGraphWriter
    {
        private readonly IPersistenceContext persistenceContext;
        private readonly Func<object, IList<FieldInfo>> getRootFields;
        /// <summary>
        /// Identity, not Equals, decides what one object is, so two equal but distinct objects get
        /// two ids; an id is the object's position in objects.
        /// </summary>
        private readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceComparer.Instance);
        private readonly List<object> objects = new List<object>();
        /// <summary>
        /// Objects whose content is still to be walked; Collect(roots) takes each from here rather
        /// than walking it when found.
        /// </summary>
        private readonly Queue<object> queue = new Queue<object>();
        /// <summary>
        /// Delegates found while walking; they are judged only at the end, when it is known which
        /// targets are kept.
        /// </summary>
        private readonly List<Delegate> delegates = new List<Delegate>();
        /// <summary>
        /// Each ISerializable object's GetObjectData is called once and its info reused, so the
        /// entries followed by Collect are the ones Write writes.
        /// </summary>
        private readonly Dictionary<object, SerializationInfo> serializationInfos = new Dictionary<object, SerializationInfo>(ReferenceComparer.Instance);
        private readonly Dictionary<Type, int> typeIds = new Dictionary<Type, int>();
        /// <summary>
        /// The type table is built here while the body is written, since types are met along the
        /// way; Write puts it in front.
        /// </summary>
        private readonly BinaryWriter types = new BinaryWriter(new MemoryStream());
        private readonly StreamingContext streamingContext = new StreamingContext(StreamingContextStates.Persistence);

        /// <param name="persistenceContext">The entities of the session; null for none.</param>
        /// <param name="getRootFields">The fields kept of a root entity.</param>
        public ObjectGraphWriter(IPersistenceContext persistenceContext, Func<object, IList<FieldInfo>> getRootFields)
        {
            this.persistenceContext = persistenceContext;
            this.getRootFields = getRootFields;
        }

        /// <summary>
        /// The objects written besides the roots (known once <see cref="Collect"/> ran).
        /// </summary>
        public IList<object> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Finds the objects the roots hold.
        /// </summary>
        public void Collect(IList<object> roots)
        {
            // Entity roots get no id: they are written as entity references and read back from the
            // session.
            foreach (var root in roots)
            {
                // a root that is no entity (one copied) is written as the first object
                if (!IsEntity(root))
                {
                    Add(root);
                }
                foreach (var field in getRootFields(root))
                {
                    Collect(field.GetValue(root));
                }
            }
            // Collected objects have their content walked in the order they were found, which adds
            // further objects to the queue until none is left.
            while (queue.Count > 0)
            {
                CollectContent(queue.Dequeue());
            }
            // Closures are judged last, once every other kept object is known.
            AddClosuresOfHandlers();
        }

        /// <summary>
        /// Writes the roots and the objects they hold (collected before).
        /// </summary>
        public byte[] Write(IList<object> roots)
        {
            // Body first: writing it assigns the type ids the table needs.
            var body = new BinaryWriter(new MemoryStream());
            body.Write(objects.Count);
            // All headers come before any content, so the reader can create every object before a
            // Reference to it is read.
            foreach (var o in objects)
            {
                WriteHeader(body, o);
            }
            foreach (var o in objects)
            {
                WriteContent(body, o);
            }
            // The roots should be those given to Collect: a root that is no entity and was not
            // collected is written as Null.
            body.Write(roots.Count);
            foreach (var root in roots)
            {
                WriteValue(body, root);
                var rootFields = getRootFields(root);
                body.Write(rootFields.Count);
                foreach (var field in rootFields)
                {
                    body.Write(ObjectGraphTypes.GetFieldKey(field));
                    WriteValue(body, field.GetValue(root));
                }
            }

            var graph = new MemoryStream();
            var typesStream = (MemoryStream) types.BaseStream;
            var writer = new BinaryWriter(graph);
            // The count covers every type met while writing the body, and is followed by the table
            // and then the body, the order the reader reads.
            writer.Write(typeIds.Count);
            typesStream.WriteTo(graph);
            ((MemoryStream) body.BaseStream).WriteTo(graph);
            return graph.ToArray();
        }

        #region Collecting the objects

        /// <summary>
        /// The tests run in order: inline values need no id, delegates wait for the end, transient
        /// types and entities are not followed, structs have no id but their fields are followed
        /// since they are written inline, and a reference object is added once; one reached twice
        /// is written both times as a Reference to the same id.
        /// </summary>
        private void Collect(object value)
        {
            if (value == null)
            {
                return;
            }
            var type = value.GetType();
            if (ObjectGraphTypes.IsInlineValue(type))
            {
                return;
            }
            var handler = value as Delegate;
            if (handler != null)
            {
                delegates.Add(handler);
                return;
            }
            if (ObjectGraphTypes.IsTransient(type) || IsEntity(value))
            {
                return;
            }
            if (type.IsValueType)
            {
                foreach (var field in ObjectGraphTypes.GetFields(type))
                {
                    Collect(field.GetValue(value));
                }
                return;
            }
            if (ids.ContainsKey(value))
            {
                return;
            }
            Add(value);
            queue.Enqueue(value);
        }

        private void Add(object value)
        {
            // The id is the index the object gets in objects, as the reader indexes its own array.
            ids[value] = objects.Count;
            objects.Add(value);
        }

        private void CollectContent(object o)
        {
            var array = o as Array;
            if (array != null)
            {
                // Elements of primitive arrays hold no references, so they are not walked.
                if (!array.GetType().GetElementType().IsPrimitive)
                {
                    foreach (var element in array)
                    {
                        Collect(element);
                    }
                }
                return;
            }
            var kind = ObjectGraphTypes.GetKind(o.GetType());
            if (kind != ObjectKind.Fields && kind != ObjectKind.Serializable)
            {
                return;
            }
            // A serializable object is walked through both its info entries and its fields, as
            // both are written.
            if (kind == ObjectKind.Serializable)
            {
                foreach (SerializationEntry entry in GetSerializationInfo(o))
                {
                    Collect(entry.Value);
                }
            }
            foreach (var field in ObjectGraphTypes.GetFields(o.GetType()))
            {
                Collect(field.GetValue(o));
            }
        }

        /// <summary>
        /// The variables of an anonymous handler are kept with it when they hold kept objects only.
        /// </summary>
        private void AddClosuresOfHandlers()
        {
            // Repeats until a pass adds nothing, since adding one closure can make another's
            // values kept: if closure A, whose field holds closure C, is checked before C, A is
            // skipped, C is added, and the next pass adds A. Closures added here are not walked,
            // so everything they hold must already be kept.
            bool added;
            do
            {
                added = false;
                foreach (var target in delegates.SelectMany(d => d.GetInvocationList()).Select(d => d.Target))
                {
                    if (target != null && !IsKept(target) && ObjectGraphTypes.IsClosure(target.GetType()) &&
                        ObjectGraphTypes.GetFields(target.GetType()).All(f => IsKeptValue(f.GetValue(target))))
                    {
                        Add(target);
                        added = true;
                    }
                }
            } while (added);
        }

        private bool IsKept(object o)
        {
            return ids.ContainsKey(o) || IsEntity(o);
        }

        private bool IsKeptValue(object value)
        {
            // Null, inline values and structs count as kept, as does a delegate with at least one
            // kept handler.
            return value == null || ObjectGraphTypes.IsInlineValue(value.GetType()) || value.GetType().IsValueType || IsKept(value) ||
                   (value is Delegate && FilterHandlers((Delegate) value) != null);
        }

        private SerializationInfo GetSerializationInfo(object o)
        {
            SerializationInfo info;
            if (!serializationInfos.TryGetValue(o, out info))
            {
                info = new SerializationInfo(o.GetType(), new FormatterConverter());
                ((ISerializable) o).GetObjectData(info, streamingContext);
                serializationInfos[o] = info;
            }
            return info;
        }

        private bool IsEntity(object o)
        {
            return GetEntityEntry(o) != null;
        }

        private EntityEntry GetEntityEntry(object o)
        {
            var entry = persistenceContext != null ? persistenceContext.GetEntry(o) : null;
            // Only entries Loaded, ReadOnly or Saving count as entities; an object with any other
            // status, or with no session, is treated as an ordinary object.
            return entry != null && (entry.Status == Status.Loaded || entry.Status == Status.ReadOnly || entry.Status == Status.Saving) ? entry : null;
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes what the reader needs to create the object before any content: kind and type,
        /// then an array's rank and lengths (int[2,3] gives 2, 2, 3) or a pen's or brush's colours,
        /// width and styles, in the order ReadHeader reads them.
        /// </summary>
        private void WriteHeader(BinaryWriter writer, object o)
        {
            var type = o.GetType();
            var kind = ObjectGraphTypes.GetKind(type);
            writer.Write((byte) kind);
            WriteType(writer, type);
            switch (kind)
            {
                case ObjectKind.Array:
                    var array = (Array) o;
                    writer.Write(array.Rank);
                    for (var i = 0; i < array.Rank; i++)
                    {
                        writer.Write(array.GetLength(i));
                    }
                    break;
                case ObjectKind.Pen:
                    var pen = (Pen) o;
                    writer.Write(pen.Color.ToArgb());
                    writer.Write(pen.Width);
                    writer.Write((int) pen.DashStyle);
                    writer.Write((int) pen.StartCap);
                    writer.Write((int) pen.EndCap);
                    writer.Write((int) pen.LineJoin);
                    writer.Write((int) pen.Alignment);
                    break;
                case ObjectKind.SolidBrush:
                    writer.Write(((SolidBrush) o).Color.ToArgb());
                    break;
                case ObjectKind.HatchBrush:
                    var hatchBrush = (HatchBrush) o;
                    writer.Write((int) hatchBrush.HatchStyle);
                    writer.Write(hatchBrush.ForegroundColor.ToArgb());
                    writer.Write(hatchBrush.BackgroundColor.ToArgb());
                    break;
            }
        }

        private void WriteContent(BinaryWriter writer, object o)
        {
            var array = o as Array;
            if (array != null)
            {
                if (array.GetType().GetElementType().IsPrimitive)
                {
                    // A primitive array goes as raw bytes with their count: a double[3] writes 24
                    // and then 24 bytes.
                    var bytes = new byte[Buffer.ByteLength(array)];
                    Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
                else
                {
                    foreach (var element in array)
                    {
                        WriteValue(writer, element);
                    }
                }
                return;
            }

            var kind = ObjectGraphTypes.GetKind(o.GetType());
            if (kind != ObjectKind.Fields && kind != ObjectKind.Serializable)
            {
                return;
            }
            if (kind == ObjectKind.Serializable)
            {
                var info = GetSerializationInfo(o);
                // Each entry is written with its declared type; the reader files the value under
                // its own type.
                writer.Write(info.MemberCount);
                foreach (SerializationEntry entry in info)
                {
                    writer.Write(entry.Name);
                    WriteType(writer, entry.ObjectType);
                    WriteValue(writer, entry.Value);
                }
            }
            WriteFields(writer, o);
        }

        private void WriteFields(BinaryWriter writer, object o)
        {
            foreach (var field in ObjectGraphTypes.GetFields(o.GetType()))
            {
                WriteValue(writer, field.GetValue(o));
            }
        }

        /// <summary>
        /// Enums are tested before the type code, because an enum's type code is that of its
        /// underlying type; an int enum with value 2 writes the Enum tag, its type id, then Int32
        /// and 2.
        /// </summary>
        private void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte) ValueTag.Null);
                return;
            }

            var type = value.GetType();
            if (type.IsEnum)
            {
                writer.Write((byte) ValueTag.Enum);
                WriteType(writer, type);
                WriteValue(writer, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.String: writer.Write((byte) ValueTag.String); writer.Write((string) value); return;
                case TypeCode.Boolean: writer.Write((byte) ValueTag.Boolean); writer.Write((bool) value); return;
                case TypeCode.Byte: writer.Write((byte) ValueTag.Byte); writer.Write((byte) value); return;
                case TypeCode.SByte: writer.Write((byte) ValueTag.SByte); writer.Write((sbyte) value); return;
                // A char goes as its 16-bit code.
                case TypeCode.Char: writer.Write((byte) ValueTag.Char); writer.Write((ushort) (char) value); return;
                case TypeCode.Int16: writer.Write((byte) ValueTag.Int16); writer.Write((short) value); return;
                case TypeCode.UInt16: writer.Write((byte) ValueTag.UInt16); writer.Write((ushort) value); return;
                case TypeCode.Int32: writer.Write((byte) ValueTag.Int32); writer.Write((int) value); return;
                case TypeCode.UInt32: writer.Write((byte) ValueTag.UInt32); writer.Write((uint) value); return;
                case TypeCode.Int64: writer.Write((byte) ValueTag.Int64); writer.Write((long) value); return;
                case TypeCode.UInt64: writer.Write((byte) ValueTag.UInt64); writer.Write((ulong) value); return;
                case TypeCode.Single: writer.Write((byte) ValueTag.Single); writer.Write((float) value); return;
                case TypeCode.Double: writer.Write((byte) ValueTag.Double); writer.Write((double) value); return;
                case TypeCode.Decimal: writer.Write((byte) ValueTag.Decimal); writer.Write((decimal) value); return;
                // ToBinary keeps the DateTime's Kind along with its ticks.
                case TypeCode.DateTime: writer.Write((byte) ValueTag.DateTime); writer.Write(((DateTime) value).ToBinary()); return;
            }
            if (value is TimeSpan)
            {
                writer.Write((byte) ValueTag.TimeSpan);
                writer.Write(((TimeSpan) value).Ticks);
                return;
            }
            if (value is Guid)
            {
                writer.Write((byte) ValueTag.Guid);
                writer.Write(((Guid) value).ToByteArray());
                return;
            }
            // Pointers are written as a tag alone; their value is not kept.
            if (value is IntPtr || value is UIntPtr)
            {
                writer.Write((byte) ValueTag.IntPtr);
                return;
            }
            if (value is Type)
            {
                writer.Write((byte) ValueTag.Type);
                WriteType(writer, (Type) value);
                return;
            }
            if (value is CultureInfo)
            {
                writer.Write((byte) ValueTag.Culture);
                writer.Write(((CultureInfo) value).Name);
                return;
            }
            if (value is Delegate)
            {
                WriteDelegate(writer, (Delegate) value);
                return;
            }
            var logger = value as log4net.ILog;
            if (logger != null)
            {
                writer.Write((byte) ValueTag.Logger);
                writer.Write(logger.Logger.Repository.Name);
                writer.Write(logger.Logger.Name);
                return;
            }

            // An entity of the session is written as its entity name and id, the id as a value of
            // its own, so the reader can load it.
            var entry = GetEntityEntry(value);
            if (entry != null)
            {
                writer.Write((byte) ValueTag.Entity);
                writer.Write(entry.EntityName);
                WriteValue(writer, entry.Id);
                return;
            }
            // Structs go inline with their fields and get no id; a transient struct falls through
            // and, not being in ids, is written as Null.
            if (type.IsValueType && !ObjectGraphTypes.IsTransient(type))
            {
                writer.Write((byte) ValueTag.Struct);
                WriteType(writer, type);
                WriteFields(writer, value);
                return;
            }
            int id;
            if (ids.TryGetValue(value, out id))
            {
                writer.Write((byte) ValueTag.Reference);
                writer.Write(id);
                return;
            }
            // Anything not collected, such as transient objects or closures left out, is written
            // as Null.
            writer.Write((byte) ValueTag.Null);
        }

        /// <summary>
        /// Only handlers with kept targets are written; with none left the delegate is Null. Each
        /// handler goes as its target value, declaring type, method name, generic arguments and
        /// parameter type names, what ReadDelegate matches on.
        /// </summary>
        private void WriteDelegate(BinaryWriter writer, Delegate handler)
        {
            var kept = FilterHandlers(handler);
            if (kept == null)
            {
                writer.Write((byte) ValueTag.Null);
                return;
            }
            writer.Write((byte) ValueTag.Delegate);
            WriteType(writer, kept.GetType());
            var invocationList = kept.GetInvocationList();
            writer.Write(invocationList.Length);
            foreach (var single in invocationList)
            {
                WriteValue(writer, single.Target);
                var method = single.Method;
                WriteType(writer, method.DeclaringType);
                writer.Write(method.Name);
                var genericArguments = method.IsGenericMethod ? method.GetGenericArguments() : Type.EmptyTypes;
                writer.Write(genericArguments.Length);
                foreach (var argument in genericArguments)
                {
                    WriteType(writer, argument);
                }
                // Parameter types come from the generic definition, so M<T>(T x) writes T,
                // matching the definitions the reader searches.
                var parameters = (method.IsGenericMethod ? ((MethodInfo) method).GetGenericMethodDefinition() : method).GetParameters();
                writer.Write(parameters.Length);
                foreach (var parameter in parameters)
                {
                    writer.Write(parameter.ParameterType.ToString());
                }
            }
        }

        /// <summary>
        /// The handlers of a delegate whose objects are kept (or that need none).
        /// </summary>
        private Delegate FilterHandlers(Delegate handler)
        {
            // Static handlers (no target) always stay: for A + B where only A's target is kept,
            // the result is A; with no handler left the result is null.
            var kept = handler.GetInvocationList().Where(d => d.Target == null || IsKept(d.Target)).ToArray();
            return kept.Length == 0 ? null : Delegate.Combine(kept);
        }

        /// <summary>
        /// A type is written as the index of its entry in the table of types, which is written first:
        /// a named type with the keys of its fields, a constructed generic type or an array type.
        /// </summary>
        private void WriteType(BinaryWriter writer, Type type)
        {
            writer.Write(GetTypeId(type));
        }

        /// <summary>
        /// Element, definition and argument types get their ids first through recursion, and each
        /// entry is written whole before its own id is assigned, so ids follow the table order and
        /// refer only backwards: for a first List&lt;int&gt;, List&lt;&gt; gets 0, int 1 and
        /// List&lt;int&gt; 2.
        /// </summary>
        private int GetTypeId(Type type)
        {
            int id;
            if (typeIds.TryGetValue(type, out id))
            {
                return id;
            }

            if (type.IsArray)
            {
                var elementId = GetTypeId(type.GetElementType());
                types.Write((byte) 2);
                types.Write(elementId);
                types.Write(type.GetArrayRank());
            }
            else if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                var definitionId = GetTypeId(type.GetGenericTypeDefinition());
                var argumentIds = type.GetGenericArguments().Select(GetTypeId).ToList();
                types.Write((byte) 1);
                types.Write(definitionId);
                types.Write(argumentIds.Count);
                argumentIds.ForEach(types.Write);
            }
            else
            {
                types.Write((byte) 0);
                types.Write(type.Assembly.GetName().Name);
                types.Write(type.FullName);
            }

            // Each named type carries its field keys so the reader can map values to the fields
            // its class has at that time.
            var fieldKeys = type.IsGenericTypeDefinition || type.IsArray || type.IsInterface ? new FieldInfo[0] : ObjectGraphTypes.GetFields(type);
            types.Write(fieldKeys.Length);
            foreach (var field in fieldKeys)
            {
                types.Write(ObjectGraphTypes.GetFieldKey(field));
            }

            id = typeIds.Count;
            typeIds[type] = id;
            return id;
        }

        #endregion

        /// <summary>
        /// Compares objects by reference, whatever their Equals says.
        /// </summary>
        internal class ReferenceComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// RuntimeHelpers.GetHashCode gives the identity hash, ignoring any GetHashCode
            /// override, matching ReferenceEquals.
            /// </summary>
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
