/*
 * Stands in as an NHibernate entity persister for one mapped class by building a real
 * joined-subclass or single-table persister and forwarding nearly every persister, loadable and
 * property-mapping call to it. A legacy loader is paired with it: the constructor hands the loader
 * a function that unwraps NHibernate proxies and adds the loader to a static list shared by all
 * instances. Whenever an entity finishes initializing, the inner persister's AfterInitialize runs
 * first, and then the loader is called with the entity and the session's connection. A static
 * OnAfterProjectMigrated call passes the project to every loader registered so far and then
 * empties the list. Apart from these, only Hydrate and GuessEntityMode do more than pass their
 * arguments through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using NHibernate;
using NHibernate.Cache;
using NHibernate.Cache.Entry;
using NHibernate.Engine;
using NHibernate.Id;
using NHibernate.Metadata;
using NHibernate.Persister.Entity;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;
using NHibernate.Tuple.Entity;
using NHibernate.Type;
using NHibernate.Mapping;
using NHibernate.Proxy;

namespace DalreNix.Plugins.Data.NHibernate
{
    public abstract partial class LegacyLoaderInjector : IOuterJoinLoadable
    {
        /// <summary>
        /// The inner persister that does the real work. It is readonly and set once in the
        /// constructor, so the choice between joined-subclass and single-table handling is fixed
        /// for the object's life. Almost all members below return its answer unchanged, so their
        /// behaviour, exceptions included, is whatever this persister does.
        /// </summary>
        private readonly AbstractEntityPersister actualPersister;

        /// <summary>
        /// The legacy loader paired with this persister. The constructor gives it the
        /// proxy-unwrapping function, and it is called back after each entity this persister
        /// initializes.
        /// </summary>
        private readonly ILegacyLoader loader;

        /// <summary>
        /// Shared by every instance of every subclass, not kept per persister: each constructor
        /// call appends its loader, and only OnAfterProjectMigrated empties the list. A loader
        /// stays referenced here until the next migration notification. If the same loader object
        /// is passed to two constructors, it appears twice and is notified twice.
        /// </summary>
        private static readonly IList<ILegacyLoader> ActiveLegacyLoaders = new List<ILegacyLoader>();

        /// <summary>
        /// Builds the inner persister from the four mapping arguments it receives, then wires up
        /// and registers the legacy loader. The inner persister is created before the loader is
        /// touched, so if building it fails, the loader is left unregistered and without a
        /// deproxify function.
        /// </summary>
        protected LegacyLoaderInjector(PersistentClass persistentClass, ICacheConcurrencyStrategy cache, ISessionFactoryImplementor factory, IMapping mapping, ILegacyLoader legacyLoader)
        {
            // A joined-subclass mapping gets a JoinedSubclassEntityPersister; every other mapping,
            // including a root class, falls through to SingleTableEntityPersister.
            if (persistentClass.IsJoinedSubclass)
            {
                actualPersister = new JoinedSubclassEntityPersister(persistentClass, cache, factory, mapping);
            }
            else
            {
                actualPersister = new SingleTableEntityPersister(persistentClass, cache, factory, mapping);
            }

            // The loader is stored before the proxy unwrapper is set, so a null legacyLoader makes
            // the next statement throw a NullReferenceException after the inner persister has
            // already been built. The installed function returns the real object behind an
            // NHibernate proxy through its lazy initializer and returns any other object as is. A
            // plain entity comes back unchanged, and null comes back as null because ?. yields
            // null and ?? then falls back to obj.
            loader = legacyLoader;
            //so the loaders don't have to depend on nhibernate we inject proxy unwrapper
            loader.DeproxifyFunc = obj => (obj as INHibernateProxy)?.HibernateLazyInitializer.GetImplementation () ?? obj;
            // Registration is the last step, so only loaders whose persister was built without
            // error get notified later. List order is construction order, and
            // OnAfterProjectMigrated calls the loaders in that order.
            ActiveLegacyLoaders.Add (loader);
        }

        /// <summary>
        /// Static hook that notifies every loader registered since the last call and then drops
        /// them, so each registration is notified at most once. With three persisters constructed,
        /// all three loaders receive p in construction order and the list ends empty; a persister
        /// built afterwards is reached only by the next call. Persisters keep their own loader
        /// field, so they still forward AfterInitialize to it after the list is cleared.
        /// </summary>
        public static void OnAfterProjectMigrated(Project p)
        {
            ActiveLegacyLoaders.ForEach (l => l.OnAfterProjectMigrated (p));
            // Clearing after the notifications keeps the list limited to loaders created since the
            // previous migration call; without it, a second call would notify the earlier loaders
            // again.
            ActiveLegacyLoaders.Clear ();
        }

        /// <summary>
        /// Private bridge from the IEntityPersister callback to the loader. The connection passed
        /// is the one belonging to the session that is initializing the entity, so any database
        /// work the loader does uses that session's connection.
        /// </summary>
        private void OnAfterInitialize(object entity, IDbConnection dbConnection)
        {
            loader.OnAfterInitialize(entity, dbConnection);
        }

        #region IOuterJoinLoadable Members

        /// <summary>
        /// Like most members below, this sends the same arguments straight to actualPersister. j
        /// indexes the inner persister's subclass tables, and its valid range is whatever that
        /// persister accepts.
        /// </summary>
        public string GetSubclassTableName(int j)
        {
            return actualPersister.GetSubclassTableName(j);
        }

        /// <summary>
        /// This is the single-argument overload. The overload further down that takes
        /// enabledFilters is forwarded separately and does not call this one.
        /// </summary>
        public string FilterFragment(string alias)
        {
            return actualPersister.FilterFragment(alias);
        }

        public bool IsSubclassEntityName(string entityName)
        {
            return actualPersister.IsSubclassEntityName(entityName);
        }

        #endregion IOuterJoinLoadable Members

        #region ILazyPropertyInitializer Members

        /// <summary>
        /// Lazy property loading is left entirely to the inner persister; this wrapper does not
        /// call the legacy loader here.
        /// </summary>
        public object InitializeLazyProperty(string fieldName, object entity, ISessionImplementor session)
        {
            return actualPersister.InitializeLazyProperty(fieldName, entity, session);
        }

        #endregion ILazyPropertyInitializer Members

        #region IQueryable Members

        /// <summary>
        /// Builds the select list from the inner persister's mapping, with alias and suffix passed
        /// through untouched.
        /// </summary>
        public string SelectFragment(string alias, string suffix)
        {
            return actualPersister.SelectFragment(alias, suffix);
        }

        public string[] GetIdentifierAliases(string suffix)
        {
            return actualPersister.GetIdentifierAliases(suffix);
        }

        public string[] GetPropertyAliases(string suffix, int i)
        {
            return actualPersister.GetPropertyAliases(suffix, i);
        }

        public string GetDiscriminatorAlias(string suffix)
        {
            return actualPersister.GetDiscriminatorAlias(suffix);
        }

        public string IdentifierSelectFragment(string name, string suffix)
        {
            return actualPersister.IdentifierSelectFragment(name, suffix);
        }

        public string PropertySelectFragment(string name, string suffix, bool allProperties)
        {
            return actualPersister.PropertySelectFragment(name, suffix, allProperties);
        }
        /// <summary>
        /// Reads the current database row for id through the inner persister. No legacy loader hook
        /// runs for snapshots; the loader is reached only through AfterInitialize.
        /// </summary>
        public object[] GetDatabaseSnapshot(object id, ISessionImplementor session)
        {
            return actualPersister.GetDatabaseSnapshot(id, session);
        }

        /// <summary>
        /// Version increments, version reads and locks all run on the inner persister, and the
        /// wrapper keeps no version state of its own.
        /// </summary>
        public object ForceVersionIncrement(object id, object currentVersion, ISessionImplementor session)
        {
            return actualPersister.ForceVersionIncrement(id, currentVersion, session);
        }

        public object GetCurrentVersion(object id, ISessionImplementor session)
        {
            return actualPersister.GetCurrentVersion(id, session);
        }

        public void Lock(object id, object version, object obj, LockMode lockMode, ISessionImplementor session)
        {
            actualPersister.Lock(id, version, obj, lockMode, session);
        }

        #endregion IQueryable Members

        #region IPropertyMapping Members

        /// <summary>
        /// The property-to-column mapping below resolves names against the inner persister's
        /// metadata, so an unknown property is handled exactly as that persister handles it.
        /// </summary>
        public string GetRootTableAlias(string drivingAlias)
        {
            return actualPersister.GetRootTableAlias(drivingAlias);
        }

        /// <summary>
        /// This class has three ToColumns overloads: alias plus property name, property name only,
        /// and name plus index. Each one forwards to the matching inner overload.
        /// </summary>
        public string[] ToColumns(string alias, string propertyName)
        {
            return actualPersister.ToColumns(alias, propertyName);
        }

        public string[] ToColumns(string propertyName)
        {
            return actualPersister.ToColumns(propertyName);
        }

        public IType ToType(string propertyName)
        {
            return actualPersister.ToType(propertyName);
        }

        /// <summary>
        /// The inner persister fills the out parameter, and its bool result is returned as is.
        /// </summary>
        public bool TryToType(string propertyName, out IType type)
        {
            return actualPersister.TryToType(propertyName, out type);
        }

        /// <summary>
        /// The string overload takes a property name. The int overload in the ILoadable region
        /// takes a property index and is forwarded separately.
        /// </summary>
        public string[] GetPropertyColumnNames(string propertyName)
        {
            return actualPersister.GetPropertyColumnNames(propertyName);
        }

        public int GetSubclassPropertyTableNumber(string propertyPath)
        {
            return actualPersister.GetSubclassPropertyTableNumber(propertyPath);
        }

        public Declarer GetSubclassPropertyDeclarer(string propertyPath)
        {
            return actualPersister.GetSubclassPropertyDeclarer(propertyPath);
        }

        public string GenerateTableAliasForColumn(string rootAlias, string column)
        {
            return actualPersister.GenerateTableAliasForColumn(rootAlias, column);
        }

        public string GenerateTableAlias(string rootAlias, int tableNumber)
        {
            return actualPersister.GenerateTableAlias(rootAlias, tableNumber);
        }

        #endregion IPropertyMapping Members

        #region ILoadable Members

        public string[] ToColumns(string name, int i)
        {
            return actualPersister.ToColumns(name, i);
        }

        public string[] ToIdentifierColumns(string name)
        {
            return actualPersister.ToIdentifierColumns(name);
        }

        public string[] GetPropertyColumnNames(int i)
        {
            return actualPersister.GetPropertyColumnNames(i);
        }

        public FetchMode GetFetchMode(int i)
        {
            return actualPersister.GetFetchMode(i);
        }

        public CascadeStyle GetCascadeStyle(int i)
        {
            return actualPersister.GetCascadeStyle(i);
        }

        /// <summary>
        /// The subclass property accessors here take an index as the inner persister numbers its
        /// subclass properties, and CountSubclassProperties reports how many there are.
        /// </summary>
        public IType GetSubclassPropertyType(int i)
        {
            return actualPersister.GetSubclassPropertyType(i);
        }

        public string GetSubclassPropertyName(int i)
        {
            return actualPersister.GetSubclassPropertyName(i);
        }

        public int CountSubclassProperties()
        {
            return actualPersister.CountSubclassProperties();
        }

        public string[] GetSubclassPropertyColumnNames(int i)
        {
            return actualPersister.GetSubclassPropertyColumnNames(i);
        }

        public bool IsDefinedOnSubclass(int i)
        {
            return actualPersister.IsDefinedOnSubclass(i);
        }

        public string[] GetSubclassPropertyColumnAliases(string propertyName, string suffix)
        {
            return actualPersister.GetSubclassPropertyColumnAliases(propertyName, suffix);
        }

        public string[] GetSubclassPropertyColumnNames(string propertyName)
        {
            return actualPersister.GetSubclassPropertyColumnNames(propertyName);
        }

        #endregion ILoadable Members

        #region ISqlLoadable Members

        public object LoadByUniqueKey(string propertyName, object uniqueKey, ISessionImplementor session)
        {
            return actualPersister.LoadByUniqueKey(propertyName, uniqueKey, session);
        }

        public int GetPropertyIndex(string propertyName)
        {
            return actualPersister.GetPropertyIndex(propertyName);
        }

        /// <summary>
        /// This is the one forward in this region that changes an argument: the caller's
        /// rootLoadable is discarded and actualPersister itself is passed as the root. As a result,
        /// hydration uses the inner persister as the root even when the caller passed this wrapper
        /// or another loadable.
        /// </summary>
        public object[] Hydrate(System.Data.Common.DbDataReader rs, object id, object obj, ILoadable rootLoadable, string[][] suffixedPropertyColumns, bool allProperties, ISessionImplementor session)
        {
            return actualPersister.Hydrate(rs, id, obj, actualPersister, suffixedPropertyColumns, allProperties, session);
        }

        #endregion ISqlLoadable Members

        #region IUniqueKeyLoadable Members

        public SqlString GetSelectByUniqueKeyString(string propertyName)
        {
            return actualPersister.GetSelectByUniqueKeyString(propertyName);
        }

        #endregion IUniqueKeyLoadable Members

        #region IEntityPersister Members

        /// <summary>
        /// The seven-argument Delete takes a table index j and prepared SQL and is forwarded as is;
        /// the four-argument overload further down is forwarded separately.
        /// </summary>
        public void Delete(object id, object version, int j, object obj, SqlCommandInfo sql, ISessionImplementor session, object[] loadedState)
        {
            actualPersister.Delete(id, version, j, obj, sql, session, loadedState);
        }

        public void Update(object id, object[] fields, int[] dirtyFields, bool hasDirtyCollection, object[] oldFields, object oldVersion, object obj, object rowId, ISessionImplementor session)
        {
            actualPersister.Update(id, fields, dirtyFields, hasDirtyCollection, oldFields, oldVersion, obj, rowId, session);
        }

        /// <summary>
        /// Insert without an id returns whatever object the inner persister returns. The overload
        /// below takes an id that is already set and returns nothing.
        /// </summary>
        public object Insert(object[] fields, object obj, ISessionImplementor session)
        {
            return actualPersister.Insert(fields, obj, session);
        }

        public void Insert(object id, object[] fields, object obj, ISessionImplementor session)
        {
            actualPersister.Insert(id, fields, obj, session);
        }

        public void Delete(object id, object version, object obj, ISessionImplementor session)
        {
            actualPersister.Delete(id, version, obj, session);
        }

        public string FilterFragment(string alias, IDictionary<string, IFilter> enabledFilters)
        {
            return actualPersister.FilterFragment(alias, enabledFilters);
        }

        public string GenerateFilterConditionAlias(string rootAlias)
        {
            return actualPersister.GenerateFilterConditionAlias(rootAlias);
        }

        public string OneToManyFilterFragment(string alias)
        {
            return actualPersister.OneToManyFilterFragment(alias);
        }

        public SqlString FromJoinFragment(string alias, bool innerJoin, bool includeSubclasses)
        {
            return actualPersister.FromJoinFragment(alias, innerJoin, includeSubclasses);
        }

        public SqlString WhereJoinFragment(string alias, bool innerJoin, bool includeSubclasses)
        {
            return actualPersister.WhereJoinFragment(alias, innerJoin, includeSubclasses);
        }

        /// <summary>
        /// Forwarded so the inner persister finishes its own setup; the wrapper itself has nothing
        /// extra to prepare.
        /// </summary>
        public void PostInstantiate()
        {
            actualPersister.PostInstantiate();
        }

        /// <summary>
        /// Loading by id forwards straight through. The legacy loader's work happens later, in
        /// AfterInitialize, not here.
        /// </summary>
        public object Load(object id, object optionalObject, LockMode lockMode, ISessionImplementor session)
        {
            return actualPersister.Load(id, optionalObject, lockMode, session);
        }

        public bool IsSubclassPropertyNullable(int i)
        {
            return actualPersister.IsSubclassPropertyNullable(i);
        }

        public int[] FindDirty(object[] currentState, object[] previousState, object entity, ISessionImplementor session)
        {
            return actualPersister.FindDirty(currentState, previousState, entity, session);
        }

        public int[] FindModified(object[] old, object[] current, object entity, ISessionImplementor session)
        {
            return actualPersister.FindModified(old, current, entity, session);
        }

        public void AfterReassociate(object entity, ISessionImplementor session)
        {
            actualPersister.AfterReassociate(entity, session);
        }

        public bool? IsTransient(object entity, ISessionImplementor session)
        {
            return actualPersister.IsTransient(entity, session);
        }

        public bool IsModifiableEntity(EntityEntry entry)
        {
            return actualPersister.IsModifiableEntity(entry);
        }

        public bool ConsumesEntityAlias()
        {
            return actualPersister.ConsumesEntityAlias();
        }

        public bool ConsumesCollectionAlias()
        {
            return actualPersister.ConsumesCollectionAlias();
        }

        public IType GetPropertyType(string path)
        {
            return actualPersister.GetPropertyType(path);
        }

        /// <summary>
        /// The inner persister creates the proxies. The DeproxifyFunc installed in the constructor
        /// is what lets the loader reach the real objects behind them.
        /// </summary>
        public object CreateProxy(object id, ISessionImplementor session)
        {
            return actualPersister.CreateProxy(id, session);
        }

        public string SelectFragment(IJoinable rhs, string rhsAlias, string lhsAlias, string entitySuffix, string collectionSuffix, bool includeCollectionColumns)
        {
            return actualPersister.SelectFragment(rhs, rhsAlias, lhsAlias, entitySuffix, collectionSuffix, includeCollectionColumns);
        }

        public bool IsInstrumented
        {
            get { return actualPersister.IsInstrumented; }
        }

        /// <summary>
        /// This is the only lifecycle hook with added behaviour: the inner persister's
        /// AfterInitialize runs first, then the legacy loader runs with the session's connection.
        /// If the inner call throws, the loader is not called. session must not be null, because
        /// its Connection is read for the loader.
        /// </summary>
        public void AfterInitialize(object entity, bool lazyPropertiesAreUnfetched, ISessionImplementor session)
        {
            actualPersister.AfterInitialize(entity, lazyPropertiesAreUnfetched, session);
            // Runs after the inner call, so the loader sees the entity in the state the inner
            // persister left it.
            OnAfterInitialize(entity, session.Connection);
        }

        public Type MappedClass
        {
            get { return actualPersister.MappedClass; }
        }

        public bool ImplementsLifecycle
        {
            get { return actualPersister.ImplementsLifecycle; }
        }

        public bool ImplementsValidatable
        {
            get { return actualPersister.ImplementsValidatable; }
        }

        public Type ConcreteProxyClass
        {
            get { return actualPersister.ConcreteProxyClass; }
        }

        /// <summary>
        /// The value accessors below read and write through the inner persister. Index i is a
        /// property index as that persister numbers its properties.
        /// </summary>
        public void SetPropertyValues(object obj, object[] values)
        {
            actualPersister.SetPropertyValues(obj, values);
        }

        public void SetPropertyValue(object obj, int i, object value)
        {
            actualPersister.SetPropertyValue(obj, i, value);
        }

        public object[] GetPropertyValues(object obj)
        {
            return actualPersister.GetPropertyValues(obj);
        }

        public object GetPropertyValue(object obj, int i)
        {
            return actualPersister.GetPropertyValue(obj, i);
        }

        public object GetPropertyValue(object obj, string propertyName)
        {
            return actualPersister.GetPropertyValue(obj, propertyName);
        }

        /// <summary>
        /// Getting, setting and resetting the identifier are all delegated, and the wrapper never
        /// caches an id.
        /// </summary>
        public object GetIdentifier(object obj)
        {
            return actualPersister.GetIdentifier(obj);
        }

        public void SetIdentifier(object obj, object id)
        {
            actualPersister.SetIdentifier(obj, id);
        }

        public object GetVersion(object obj)
        {
            return actualPersister.GetVersion(obj);
        }

        public object Instantiate(object id)
        {
            return actualPersister.Instantiate(id);
        }

        public bool IsInstance(object entity)
        {
            return actualPersister.IsInstance(entity);
        }

        public bool HasUninitializedLazyProperties(object obj)
        {
            return actualPersister.HasUninitializedLazyProperties(obj);
        }

        public void ResetIdentifier(object entity, object currentId, object currentVersion)
        {
            actualPersister.ResetIdentifier(entity, currentId, currentVersion);
        }

        public IEntityPersister GetSubclassEntityPersister(object instance, ISessionFactoryImplementor factory)
        {
            return actualPersister.GetSubclassEntityPersister(instance, factory);
        }

        /// <summary>
        /// Unlike the surrounding members, this one computes its result here. It returns the inner
        /// persister's EntityMode when IsInstance accepts obj, and null otherwise, so an object of
        /// an unrelated type gets null instead of a mode.
        /// </summary>
        public EntityMode? GuessEntityMode(object obj)
        {
            return actualPersister.IsInstance(obj) ? actualPersister.EntityMode : (EntityMode?) null;
        }

        /// <summary>
        /// mergeMap and session are passed through unchanged; the values returned come entirely
        /// from the inner persister.
        /// </summary>
        public object[] GetPropertyValuesToInsert(object obj, IDictionary mergeMap, ISessionImplementor session)
        {
            return actualPersister.GetPropertyValuesToInsert(obj, mergeMap, session);
        }

        public void ProcessInsertGeneratedProperties(object id, object entity, object[] state, ISessionImplementor session)
        {
            actualPersister.ProcessInsertGeneratedProperties(id, entity, state, session);
        }

        public void ProcessUpdateGeneratedProperties(object id, object entity, object[] state, ISessionImplementor session)
        {
            actualPersister.ProcessUpdateGeneratedProperties(id, entity, state, session);
        }

        public object[] GetNaturalIdentifierSnapshot(object id, ISessionImplementor session)
        {
            return actualPersister.GetNaturalIdentifierSnapshot(id, session);
        }

        public void SetPropertyValue(object obj, string propertyName, object value)
        {
            actualPersister.SetPropertyValue(obj, propertyName, value);
        }

        public string GetPropertyTableName(string propertyName)
        {
            return actualPersister.GetPropertyTableName(propertyName);
        }

        public string FromTableFragment(string alias)
        {
            return actualPersister.FromTableFragment(alias);
        }

        /// <summary>
        /// Maps a discriminator value to a subclass entity name using the inner persister; a value
        /// it does not know is handled however that persister handles it.
        /// </summary>
        public string GetSubclassForDiscriminatorValue(object value)
        {
            return actualPersister.GetSubclassForDiscriminatorValue(value);
        }

        public string GetSubclassPropertyTableName(int i)
        {
            return actualPersister.GetSubclassPropertyTableName(i);
        }

        public bool? IsUnsavedVersion(object version)
        {
            return actualPersister.IsUnsavedVersion(version);
        }

        public string GetInfoString()
        {
            return actualPersister.GetInfoString();
        }

        /// <summary>
        /// Every property from here to the end is a read-through getter with no caching, so each
        /// read asks actualPersister again and returns whatever it returns at that moment.
        /// </summary>
        public string DiscriminatorColumnName { get { return actualPersister.DiscriminatorColumnName; } }

        public string[] RootTableKeyColumnNames { get { return actualPersister.RootTableKeyColumnNames; } }

        public bool IsBatchable { get { return actualPersister.IsBatchable; } }

        public string[] QuerySpaces { get { return actualPersister.QuerySpaces; } }

        public bool IsBatchLoadable { get { return actualPersister.IsBatchLoadable; } }

        public string[] IdentifierColumnNames { get { return actualPersister.IdentifierColumnNames; } }

        public string VersionColumnName { get { return actualPersister.VersionColumnName; } }

        public bool IsCacheInvalidationRequired { get { return actualPersister.IsCacheInvalidationRequired; } }

        public bool IsLazyPropertiesCacheable { get { return actualPersister.IsLazyPropertiesCacheable; } }

        public string RootTableName { get { return actualPersister.RootTableName; } }

        public string[] RootTableIdentifierColumnNames { get { return actualPersister.RootTableIdentifierColumnNames; } }

        public string IdentitySelectString { get { return actualPersister.IdentitySelectString; } }

        /// <summary>
        /// Factory and Cache come from the inner persister, which was built from the factory and
        /// cache passed to the constructor.
        /// </summary>
        public ISessionFactoryImplementor Factory { get { return actualPersister.Factory; } }

        public EntityMetamodel EntityMetamodel { get { return actualPersister.EntityMetamodel; } }

        public ICacheConcurrencyStrategy Cache { get { return actualPersister.Cache; } }

        public ICacheEntryStructure CacheEntryStructure { get { return actualPersister.CacheEntryStructure; } }

        public IComparer VersionComparator { get { return actualPersister.VersionComparator; } }

        public string EntityName { get { return actualPersister.EntityName; } }

        public EntityType EntityType { get { return actualPersister.EntityType; } }

        public bool IsPolymorphic { get { return actualPersister.IsPolymorphic; } }

        public bool IsInherited { get { return actualPersister.IsInherited; } }

        public IVersionType VersionType { get { return actualPersister.VersionType; } }

        public int VersionProperty { get { return actualPersister.VersionProperty; } }

        public bool IsVersioned { get { return actualPersister.IsVersioned; } }

        public bool IsIdentifierAssignedByInsert { get { return actualPersister.IsIdentifierAssignedByInsert; } }

        public bool IsMutable { get { return actualPersister.IsMutable; } }

        public bool IsAbstract { get { return actualPersister.IsAbstract; } }

        public IIdentifierGenerator IdentifierGenerator { get { return actualPersister.IdentifierGenerator; } }

        public string RootEntityName { get { return actualPersister.RootEntityName; } }

        public IClassMetadata ClassMetadata { get { return actualPersister.ClassMetadata; } }

        public string MappedSuperclass { get { return actualPersister.MappedSuperclass; } }

        public bool IsExplicitPolymorphism { get { return actualPersister.IsExplicitPolymorphism; } }

        public string[] KeyColumnNames { get { return actualPersister.KeyColumnNames; } }

        public string Name { get { return actualPersister.Name; } }

        public bool IsCollection { get { return actualPersister.IsCollection; } }

        public IType Type { get { return actualPersister.Type; } }

        public bool IsSelectBeforeUpdateRequired { get { return actualPersister.IsSelectBeforeUpdateRequired; } }

        public bool IsVersionPropertyGenerated { get { return actualPersister.IsVersionPropertyGenerated; } }

        public bool VersionPropertyInsertable { get { return actualPersister.VersionPropertyInsertable; } }

        public string[] PropertyNames { get { return actualPersister.PropertyNames; } }

        public IType[] PropertyTypes { get { return actualPersister.PropertyTypes; } }

        public bool[] PropertyLaziness { get { return actualPersister.PropertyLaziness; } }

        public bool[] PropertyCheckability { get { return actualPersister.PropertyCheckability; } }

        public bool[] NonLazyPropertyUpdateability { get { return actualPersister.NonLazyPropertyUpdateability; } }

        public bool[] PropertyInsertability { get { return actualPersister.PropertyInsertability; } }

        public ValueInclusion[] PropertyInsertGenerationInclusions { get { return actualPersister.PropertyInsertGenerationInclusions; } }

        public ValueInclusion[] PropertyUpdateGenerationInclusions { get { return actualPersister.PropertyUpdateGenerationInclusions; } }

        public bool[] PropertyNullability { get { return actualPersister.PropertyNullability; } }

        public bool[] PropertyVersionability { get { return actualPersister.PropertyVersionability; } }

        public CascadeStyle[] PropertyCascadeStyles { get { return actualPersister.PropertyCascadeStyles; } }

        /// <summary>
        /// IsMultiTable and the temporary id table members describe the inner persister's tables,
        /// so their values depend on which persister type the constructor chose.
        /// </summary>
        public bool IsMultiTable { get { return actualPersister.IsMultiTable; } }

        public string TemporaryIdTableName { get { return actualPersister.TemporaryIdTableName; } }

        public string TemporaryIdTableDDL { get { return actualPersister.TemporaryIdTableDDL; } }

        public string IdentifierPropertyName { get { return actualPersister.IdentifierPropertyName; } }

        public IType IdentifierType { get { return actualPersister.IdentifierType; } }

        public int[] NaturalIdentifierProperties { get { return actualPersister.NaturalIdentifierProperties; } }

        public string[][] ConstraintOrderedTableKeyColumnClosure { get { return actualPersister.ConstraintOrderedTableKeyColumnClosure; } }

        public IType DiscriminatorType { get { return actualPersister.DiscriminatorType; } }

        public string[] ConstraintOrderedTableNameClosure { get { return actualPersister.ConstraintOrderedTableNameClosure; } }

        public string DiscriminatorSQLValue { get { return actualPersister.DiscriminatorSQLValue; } }

        public object DiscriminatorValue { get { return actualPersister.DiscriminatorValue; } }

        public string[] PropertySpaces { get { return actualPersister.PropertySpaces; } }

        public bool HasSequentialSelect { get { return actualPersister.HasSequentialSelect; } }

        public bool HasRowId { get { return actualPersister.HasRowId; } }

        public string[] IdentifierAliases { get { return actualPersister.IdentifierAliases; } }

        public bool HasCache { get { return actualPersister.HasCache; } }

        public bool HasCascades { get { return actualPersister.HasCascades; } }

        public bool HasIdentifierProperty { get { return actualPersister.HasIdentifierProperty; } }

        public bool HasLazyProperties { get { return actualPersister.HasLazyProperties; } }

        public bool HasCollections { get { return actualPersister.HasCollections; } }

        public bool HasMutableProperties { get { return actualPersister.HasMutableProperties; } }

        public bool HasSubclasses { get { return actualPersister.HasSubclasses; } }

        public bool HasProxy { get { return actualPersister.HasProxy; } }

        public bool CanExtractIdOutOfEntity { get { return actualPersister.CanExtractIdOutOfEntity; } }

        public bool HasInsertGeneratedProperties { get { return actualPersister.HasInsertGeneratedProperties; } }

        public bool HasUpdateGeneratedProperties { get { return actualPersister.HasUpdateGeneratedProperties; } }

        public bool[] PropertyUpdateability { get { return actualPersister.PropertyUpdateability; } }

        public bool HasSubselectLoadableCollections { get { return actualPersister.HasSubselectLoadableCollections; } }

        public bool HasNaturalIdentifier { get { return actualPersister.HasNaturalIdentifier; } }

        public string TableName { get { return actualPersister.TableName; } }

        /// <summary>
        /// This is the last read-through: the id and version SQL types are also taken from the
        /// inner persister.
        /// </summary>
        public SqlType[] IdAndVersionSqlTypes { get { return actualPersister.IdAndVersionSqlTypes; } }
        
        #endregion IEntityPersister Members
    }
}
