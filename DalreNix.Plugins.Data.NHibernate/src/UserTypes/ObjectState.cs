using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NHibernate;
using NHibernate.Engine;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Utils.Data;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// The objects of the classes whose mapping carries &lt;meta attribute="objectState"&gt; (the WFD
    /// project, maps, networks, coverages, point clouds, spatial operation sets) are kept whole:
    /// their rows hold their ids only, and all their fields, with the objects these hold (layers,
    /// nodes, cases, operations, stores of values ...), are kept as one graph in the row of the
    /// project. Objects shared by several of them stay shared, and entities mapped otherwise
    /// (folders, data items, functions) are kept as references to their rows.
    /// The project's state is made when the project is saved (<see cref="Store"/>) and set on the
    /// entities when it is opened (<see cref="Restore"/>); the project mapping's object state
    /// property (<see cref="ObjectStateAccessor"/>) reads and writes it.
    /// </summary>
    [Serializable]
    public class ObjectState
    {
        public const string MetaAttribute = "objectState";

        private static readonly Dictionary<string, string[]> entityFields = new Dictionary<string, string[]>();
        private static readonly ConditionalWeakTable<Project, Holder> states = new ConditionalWeakTable<Project, Holder>();

        private static readonly object[] NoState = new object[0];
        private static readonly string[] NoPropertyNames = new string[0];

        private readonly byte[] bytes;

        public ObjectState(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] Bytes
        {
            get { return bytes; }
        }

        /// <summary>
        /// Names the entities kept in the object state (those of the mappings carrying the meta
        /// attribute) with the value of the attribute: "true" for all their fields, else the names
        /// of the fields kept there (separated by commas) of an entity mapped otherwise.
        /// </summary>
        public static void AddEntities(IEnumerable<KeyValuePair<string, string>> entities)
        {
            lock (entityFields)
            {
                foreach (var entity in entities)
                {
                    entityFields[entity.Key] = entity.Value == "true" ? null : entity.Value.Split(',').Select(f => f.Trim()).ToArray();
                }
            }
        }

        /// <summary>
        /// Makes the state of the entities kept whole of the session (all saved by now) and keeps it
        /// as the project's, written with the project.
        /// </summary>
        public static void Store(ISession session, Project project)
        {
            var persistenceContext = ((ISessionImplementor) session).PersistenceContext;
            var roots = new List<KeyValuePair<EntityEntry, object>>();
            var rootFields = new Dictionary<object, IList<System.Reflection.FieldInfo>>(ObjectGraphWriter.ReferenceComparer.Instance);
            lock (entityFields)
            {
                foreach (System.Collections.DictionaryEntry entry in persistenceContext.EntityEntries)
                {
                    var entityEntry = (EntityEntry) entry.Value;
                    string[] fieldNames;
                    if (entityEntry.Status == Status.Loaded && entityFields.TryGetValue(entityEntry.EntityName, out fieldNames))
                    {
                        roots.Add(new KeyValuePair<EntityEntry, object>(entityEntry, entry.Key));
                        var fields = ObjectGraphTypes.GetFields(entry.Key.GetType());
                        rootFields[entry.Key] = fieldNames == null ? fields : fields.Where(f => fieldNames.Contains(f.Name)).ToList();
                    }
                }
            }

            var orderedRoots = roots.OrderBy(r => r.Key.EntityName).ThenBy(r => Convert.ToInt64(r.Key.Id)).Select(r => r.Value).ToList();
            var writer = new ObjectGraphWriter(persistenceContext, root => rootFields[root]);
            writer.Collect(orderedRoots);

            // the data access listeners see the objects kept as they see entities written
            var listeners = GetDataAccessListeners(session);
            var keptObjects = orderedRoots.Concat(writer.Objects.Where(o => !(o is Array))).ToList();
            keptObjects.ForEach(o => listeners.ForEach(l => l.OnPreUpdate(o, NoState, NoPropertyNames)));
            try
            {
                states.GetOrCreateValue(project).State = new ObjectState(writer.Write(orderedRoots));
            }
            finally
            {
                keptObjects.ForEach(o => listeners.ForEach(l => l.OnPostUpdate(o, NoState, NoPropertyNames)));
            }
        }

        /// <summary>
        /// Sets the loaded state of the project on its entities kept whole.
        /// </summary>
        public static void Restore(ISession session, Project project)
        {
            var state = GetState(project);
            if (state == null)
            {
                return;
            }
            var sessionImplementor = (ISessionImplementor) session;
            var reader = new ObjectGraphReader((entityName, id) => sessionImplementor.InternalLoad(entityName, id, true, true));
            reader.Read(state.Bytes);

            // the data access listeners see the objects kept as they see entities loaded
            var listeners = GetDataAccessListeners(session);
            foreach (var o in reader.Objects.Where(o => !(o is Array)))
            {
                listeners.ForEach(l => l.OnPreLoad(o, NoState, NoPropertyNames));
                listeners.ForEach(l => l.OnPostLoad(o, null, NoPropertyNames));
            }
        }

        /// <summary>
        /// A copy of an object as the project file keeps it, with copies of all it holds but not the
        /// folder holding it (a project item's place is given where the copy is added); the copy has
        /// no id yet.
        /// </summary>
        public static object Copy(object value)
        {
            var writer = new ObjectGraphWriter(null, root => ObjectGraphTypes.GetFields(root.GetType()).Where(f => !IsFolderOf(f.GetValue(root), root)).ToList());
            writer.Collect(new[] { value });
            var reader = new ObjectGraphReader((entityName, id) => null);
            reader.Read(writer.Write(new object[0]));

            var copy = reader.Objects[0];
            var unique = copy as IUnique<long>;
            if (unique != null)
            {
                unique.Id = 0;
            }
            return copy;
        }

        private static bool IsFolderOf(object folder, object item)
        {
            return folder is Folder && ((Folder) folder).Items.Contains(item as IProjectItem);
        }

        private static List<IDataAccessListener> GetDataAccessListeners(ISession session)
        {
            return ((ISessionImplementor) session).Listeners.GetListeners().OfType<PersistentEventListenerAdapter>()
                                                  .SelectMany(a => a.DataAccessListeners).Distinct().ToList();
        }

        public static ObjectState GetState(Project project)
        {
            return states.GetOrCreateValue(project).State;
        }

        public static void SetState(Project project, ObjectState state)
        {
            states.GetOrCreateValue(project).State = state;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectState;
            return other != null && other.bytes.SequenceEqual(bytes);
        }

        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var b in bytes)
            {
                hash = unchecked(hash * 31 + b);
            }
            return hash;
        }

        private class Holder
        {
            public ObjectState State;
        }
    }
}
