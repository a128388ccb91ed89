/*
 * A PostSharp aspect that gives each entity object its own notifying state. Property sets raise
 * PropertyChanging and PropertyChanged, and any child object stored in a property is subscribed
 * to, so its property and collection events are passed on by the entity. Per-object aspects come
 * from a per-type prototype: CreateInstance first clears the per-object fields, then
 * RuntimeInitializeInstance builds them, and property sets work only after both. Property
 * attributes are read by reflection once per type and name and cached in static dictionaries under
 * locks. Events are recorded while they are being raised, so cycles of entities holding each other
 * stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ObraZo.Utils.Aop.NotifyPropertyChange;
using ObraZo.Utils.Collections;
using PostSharp.Aspects;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// Makes a class an entity: the class gets INotifyPropertyChange and INotifyCollectionChange,
    /// every property set (unless [NoNotifyPropertyChange]) raises PropertyChanging and
    /// PropertyChanged, and the events of the child objects held in its properties (unless
    /// [Aggregation]) are passed on with the child as sender. Applies to derived classes too.
    /// 
    /// Each entity object gets its own copy of this aspect (CreateInstance), which holds the
    /// object's event handlers and child subscriptions. Woven code reaches it through
    /// OnPropertySet (hand-woven setters) or IFirePropertyChange (setters woven at build time).
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class EntityAttribute : InstanceLevelAspect, INotifyPropertyChange, INotifyCollectionChange, IFirePropertyChange
    {
        /// <summary>
        /// The kind of event an entity raises, own or passed on from a child.
        /// </summary>
        public enum EntityEventType
        {
            PropertyChanging,
            PropertyChanged,
            CollectionChanging,
            CollectionChanged
        }

        /// <summary>
        /// One prototype per runtime type: the [Entity] found on the type or its base classes, or
        /// else a default instance. The dictionary is shared by all threads, so it is used only
        /// under its own lock.
        /// </summary>
        private static readonly Dictionary<Type, EntityAttribute> prototypes = new Dictionary<Type, EntityAttribute>();

        /// <summary>
        /// Per type and per property name, the notification options read from the property's
        /// attributes; filled lazily and locked on every access.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, PropertyOptions>> propertyOptions =
            new Dictionary<Type, Dictionary<string, PropertyOptions>>();

        /// <summary>
        /// Maps each property name to the child object currently followed under it, so the next set
        /// of that property can release the old value.
        /// </summary>
        [NonSerialized] private Dictionary<string, object> children;
        /// <summary>
        /// How many properties of this entity hold each child, counted by reference identity.
        /// Events are hooked at the first reference and unhooked at the last.
        /// </summary>
        [NonSerialized] private Dictionary<object, int> childReferenceCounts;
        /// <summary>
        /// The event args objects this entity is raising right now; an args object already in this
        /// list is not raised again.
        /// </summary>
        [NonSerialized] private List<EventArgs> eventsBeingRaised;
        [NonSerialized] private bool hasParent;
        [NonSerialized] private bool skipChildItemEventBubbling;

        /// <summary>
        /// These handlers are created once per aspect in RuntimeInitializeInstance and used for
        /// every subscribe and unsubscribe.
        /// </summary>
        [NonSerialized] private PropertyChangingEventHandler childPropertyChanging;
        [NonSerialized] private PropertyChangedEventHandler childPropertyChanged;
        [NonSerialized] private NotifyCollectionChangingEventHandler childCollectionChanging;
        [NonSerialized] private NotifyCollectionChangedEventHandler childCollectionChanged;

        public EntityAttribute()
        {
            // Both kinds of notification are on unless the [Entity] usage turns them off.
            FireOnPropertyChange = true;
            FireOnCollectionChange = true;
        }

        /// <summary>
        /// Raise PropertyChanging/PropertyChanged (own and passed on). Default true.
        /// </summary>
        public bool FireOnPropertyChange { get; set; }

        /// <summary>
        /// Pass on CollectionChanging/CollectionChanged of the collections held. Default true.
        /// </summary>
        public bool FireOnCollectionChange { get; set; }

        /// <summary>
        /// The entity's own hook that every event goes through before it is raised (it calls
        /// OnEntityEvent back). When not set, events are raised directly.
        /// </summary>
        [field: NonSerialized]
        public Action<object, EventArgs, EntityEventType> OnEntityEventMethod { get; set; }

        /// <summary>
        /// Subscribers are not serialized with the aspect.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event NotifyCollectionChangingEventHandler CollectionChanging;

        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Set by a parent entity when it starts or stops following this object as a child.
        /// </summary>
        bool INotifyPropertyChange.HasParent
        {
            get { return hasParent; }
            set { hasParent = value; }
        }

        /// <summary>
        /// When true, events of children are no longer passed on; the entity's own property events
        /// are still raised.
        /// </summary>
        bool INotifyCollectionChange.SkipChildItemEventBubbling
        {
            get { return skipChildItemEventBubbling; }
            set { skipChildItemEventBubbling = value; }
        }

        /// <summary>
        /// Creates the aspect of an entity object, with the options of the [Entity] nearest to
        /// its class (defaults when the class carries none).
        /// </summary>
        public static EntityAttribute CreateAspect(object instance)
        {
            // CreateInstance leaves the per-object collections null, so RuntimeInitializeInstance
            // must follow before the aspect is used.
            var aspect = (EntityAttribute) GetPrototype(instance.GetType()).CreateInstance(new AdviceArgs(instance));
            aspect.RuntimeInitializeInstance();
            return aspect;
        }

        public override object CreateInstance(AdviceArgs adviceArgs)
        {
            // Every per-object field and event is then emptied, so nothing is shared with the
            // aspect this one was made from; the collections are built later by
            // RuntimeInitializeInstance.
            var aspect = (EntityAttribute) base.CreateInstance(adviceArgs);
            aspect.children = null;
            aspect.childReferenceCounts = null;
            aspect.eventsBeingRaised = null;
            aspect.hasParent = false;
            aspect.skipChildItemEventBubbling = false;
            aspect.OnEntityEventMethod = null;
            aspect.PropertyChanging = null;
            aspect.PropertyChanged = null;
            aspect.CollectionChanging = null;
            aspect.CollectionChanged = null;
            return aspect;
        }

        public override void RuntimeInitializeInstance()
        {
            // ReferenceComparer makes two distinct but equal children count separately, and a
            // child is still found after its own Equals or hash code changes.
            children = new Dictionary<string, object>();
            childReferenceCounts = new Dictionary<object, int>(ReferenceComparer.Instance);
            eventsBeingRaised = new List<EventArgs>();
            childPropertyChanging = OnPropertyChanging;
            childPropertyChanged = OnPropertyChanged;
            childCollectionChanging = OnCollectionChanging;
            childCollectionChanged = OnCollectionChanged;
        }

        /// <summary>
        /// The aspect of a clone starts without handlers and children; it keeps whether the
        /// original skipped child events.
        /// </summary>
        public override void OnCloned(ICloneAwareAspect original)
        {
            // An original that is not an EntityAttribute leaves the flag false.
            var originalAspect = original as EntityAttribute;
            if (originalAspect != null)
            {
                skipChildItemEventBubbling = originalAspect.skipChildItemEventBubbling;
            }
        }

        #region Property sets

        /// <summary>
        /// A set of a property of the entity: PropertyChanging, store, follow the new child,
        /// PropertyChanged. A [NoNotifyPropertyChange] property is only stored.
        /// </summary>
        public virtual void OnPropertySet(LocationInterceptionArgs args)
        {
            // NoNotifyPropertyChange skips both events and also the child tracking in
            // FirePropertyChanged, so the stored value is never followed.
            if (GetOptions(args.LocationName).NoNotifyPropertyChange)
            {
                args.ProceedSetValue();
                return;
            }

            // Changing goes out before the value is stored, so listeners can still read the old
            // value; Changed goes out after, with args.Value as the new value.
            FirePropertyChanging(args.LocationName);
            args.ProceedSetValue();
            FirePropertyChanged(args.LocationName, args.Value);
        }

        public virtual void FirePropertyChanging(string propertyName)
        {
            if (FireOnPropertyChange)
            {
                RaiseEntityEvent(Instance, new PropertyChangingEventArgs(propertyName), EntityEventType.PropertyChanging);
            }
        }

        public virtual void FirePropertyChanged(string propertyName, object newValue)
        {
            // Child tracking runs even when FireOnPropertyChange is off, so the entity's
            // subscriptions stay in step with its property values.
            var options = GetOptions(propertyName);

            object oldValue;
            // Releases the value previously held under this name. For example, if list L sits
            // under Items and Backup (count 2), setting Items to M drops L to count 1 and keeps
            // its handlers, and M is then followed.
            if (children.TryGetValue(propertyName, out oldValue))
            {
                children.Remove(propertyName);
                Unsubscribe(oldValue);
            }

            // Values of Aggregation properties are never followed. NoNotifyCollectionChange means
            // only the property events of the value are followed.
            if (!options.Aggregation && IsChild(newValue))
            {
                children[propertyName] = newValue;
                Subscribe(newValue, !options.NoNotifyCollectionChange);
            }

            if (FireOnPropertyChange)
            {
                // The sender is the entity itself; for the child events passed on below, the
                // sender stays the child.
                RaiseEntityEvent(Instance, new PropertyChangedEventArgs(propertyName), EntityEventType.PropertyChanged);
            }
        }

        #endregion

        #region Events of children

        /// <summary>
        /// These handlers are hooked on children. Each one passes the child's event on under the
        /// same args, provided this kind of notification is on and bubbling is allowed.
        /// </summary>
        public virtual void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (FireOnPropertyChange && BubblingAllowed)
            {
                RaiseEntityEvent(sender, e, EntityEventType.PropertyChanging);
            }
        }

        public virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FireOnPropertyChange && BubblingAllowed)
            {
                RaiseEntityEvent(sender, e, EntityEventType.PropertyChanged);
            }
        }

        public virtual void OnCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (FireOnCollectionChange && BubblingAllowed)
            {
                RaiseEntityEvent(sender, e, EntityEventType.CollectionChanging);
            }
        }

        public virtual void OnCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (FireOnCollectionChange && BubblingAllowed)
            {
                RaiseEntityEvent(sender, e, EntityEventType.CollectionChanged);
            }
        }

        /// <summary>
        /// Raises the event to the entity's subscribers. An event already being raised by this
        /// entity (a cycle of children) is not raised again.
        /// </summary>
        public virtual void OnEntityEvent(object sender, EventArgs e, EntityEventType entityEventType)
        {
            // Stops cycles. If A holds B and B holds A, a change in B reaches A, and A passes it
            // on to B. B then finds the same args object already in its list and stops.
            if (eventsBeingRaised.Contains(e))
            {
                return;
            }

            eventsBeingRaised.Add(e);
            try
            {
                switch (entityEventType)
                {
                    case EntityEventType.PropertyChanging:
                        if (PropertyChanging != null)
                        {
                            PropertyChanging(sender, (PropertyChangingEventArgs) e);
                        }
                        break;
                    case EntityEventType.PropertyChanged:
                        if (PropertyChanged != null)
                        {
                            PropertyChanged(sender, (PropertyChangedEventArgs) e);
                        }
                        break;
                    case EntityEventType.CollectionChanging:
                        if (CollectionChanging != null)
                        {
                            CollectionChanging(sender, (NotifyCollectionChangingEventArgs) e);
                        }
                        break;
                    case EntityEventType.CollectionChanged:
                        if (CollectionChanged != null)
                        {
                            CollectionChanged(sender, (NotifyCollectionChangingEventArgs) e);
                        }
                        break;
                }
            }
            finally
            {
                // Removed in finally, so a subscriber that throws does not leave these args
                // blocked for good.
                eventsBeingRaised.Remove(e);
            }
        }

        private void RaiseEntityEvent(object sender, EventArgs e, EntityEventType entityEventType)
        {
            if (OnEntityEventMethod != null)
            {
                // Every event, own or passed on, takes this single path, so the hook sees all of
                // them.
                OnEntityEventMethod(sender, e, entityEventType);
            }
            else
            {
                OnEntityEvent(sender, e, entityEventType);
            }
        }

        private bool BubblingAllowed
        {
            // Both the global EventSettings switch and this entity's own skip flag must allow it.
            get { return EventSettings.BubblingEnabled && !skipChildItemEventBubbling; }
        }

        #endregion

        #region Children

        private bool IsChild(object value)
        {
            // The entity is never its own child, so its own events are not fed back to it. Values
            // that implement none of the four notifying interfaces, such as strings, are not
            // followed.
            return value != null && !ReferenceEquals(value, Instance) &&
                   (value is INotifyPropertyChanged || value is INotifyPropertyChanging ||
                    value is INotifyCollectionChanging || value is INotifyCollectionChanged);
        }

        /// <summary>
        /// A child held under several properties is followed once.
        /// </summary>
        private void Subscribe(object child, bool followCollectionChanges)
        {
            int count;
            // A missing entry leaves count at 0, so the first reference hooks the events.
            childReferenceCounts.TryGetValue(child, out count);
            childReferenceCounts[child] = count + 1;
            if (count > 0)
            {
                return;
            }

            var propertyChanging = child as INotifyPropertyChanging;
            if (propertyChanging != null)
            {
                propertyChanging.PropertyChanging += childPropertyChanging;
            }
            var propertyChanged = child as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged += childPropertyChanged;
            }
            // Collection events are hooked only when followCollectionChanges is true; property
            // events are always hooked.
            if (followCollectionChanges)
            {
                var collectionChanging = child as INotifyCollectionChanging;
                if (collectionChanging != null)
                {
                    collectionChanging.CollectionChanging += childCollectionChanging;
                }
                var collectionChanged = child as INotifyCollectionChanged;
                if (collectionChanged != null)
                {
                    collectionChanged.CollectionChanged += childCollectionChanged;
                }
            }
            var notifyPropertyChange = child as INotifyPropertyChange;
            if (notifyPropertyChange != null)
            {
                // Tells a child entity that it now has a parent.
                notifyPropertyChange.HasParent = true;
            }
        }

        private void Unsubscribe(object child)
        {
            int count;
            // A value that was never followed, such as one under an Aggregation property or one
            // that notifies nothing, is ignored.
            if (!childReferenceCounts.TryGetValue(child, out count))
            {
                return;
            }
            if (count > 1)
            {
                // Other properties still hold this child, so its handlers stay.
                childReferenceCounts[child] = count - 1;
                return;
            }
            childReferenceCounts.Remove(child);

            var propertyChanging = child as INotifyPropertyChanging;
            if (propertyChanging != null)
            {
                propertyChanging.PropertyChanging -= childPropertyChanging;
            }
            var propertyChanged = child as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged -= childPropertyChanged;
            }
            var collectionChanging = child as INotifyCollectionChanging;
            if (collectionChanging != null)
            {
                collectionChanging.CollectionChanging -= childCollectionChanging;
            }
            var collectionChanged = child as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= childCollectionChanged;
            }
            var notifyPropertyChange = child as INotifyPropertyChange;
            if (notifyPropertyChange != null)
            {
                notifyPropertyChange.HasParent = false;
            }
        }

        #endregion

        #region Options of classes and properties

        private static EntityAttribute GetPrototype(Type type)
        {
            lock (prototypes)
            {
                EntityAttribute prototype;
                if (!prototypes.TryGetValue(type, out prototype))
                {
                    // Inherited lookup: a class without its own [Entity] uses the nearest base
                    // class's attribute, and a type with none gets default options.
                    prototype = (EntityAttribute) GetCustomAttribute(type, typeof(EntityAttribute), true) ?? new EntityAttribute();
                    prototypes[type] = prototype;
                }
                return prototype;
            }
        }

        private PropertyOptions GetOptions(string propertyName)
        {
            // Keyed by the runtime type, so subclasses with their own property declarations get
            // separate entries.
            var type = Instance.GetType();
            lock (propertyOptions)
            {
                Dictionary<string, PropertyOptions> optionsOfType;
                if (!propertyOptions.TryGetValue(type, out optionsOfType))
                {
                    optionsOfType = new Dictionary<string, PropertyOptions>();
                    propertyOptions[type] = optionsOfType;
                }

                PropertyOptions options;
                if (!optionsOfType.TryGetValue(propertyName, out options))
                {
                    // Created once per name; a name with no matching property gets options that
                    // are all false.
                    options = new PropertyOptions(FindProperty(type, propertyName));
                    optionsOfType[propertyName] = options;
                }
                return options;
            }
        }

        /// <summary>
        /// The property of that name declared nearest to the type (a property hidden with new
        /// or overridden is found in the most derived class).
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string propertyName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Walks from the most derived type toward object, one declaration level at a time, so
            // the first match is the nearest declaration. For example, if Base.Name carries
            // [Aggregation] and Derived declares a new Name without it, Derived's property is used
            // and Name is followed.
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(flags).FirstOrDefault(p => p.Name == propertyName);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        private class PropertyOptions
        {
            public PropertyOptions(PropertyInfo property)
            {
                // With no property, every option stays false.
                if (property == null)
                {
                    return;
                }
                NoNotifyPropertyChange = HasAttribute<NoNotifyPropertyChangeAttribute>(property);
                NoNotifyCollectionChange = HasAttribute<NoNotifyCollectionChangeAttribute>(property);
                Aggregation = HasAttribute<AggregationAttribute>(property);
            }

            public bool NoNotifyPropertyChange { get; private set; }

            public bool NoNotifyCollectionChange { get; private set; }

            public bool Aggregation { get; private set; }

            /// <summary>
            /// An attribute on the property or on the property it overrides.
            /// </summary>
            private static bool HasAttribute<TAttribute>(PropertyInfo property) where TAttribute : Attribute
            {
                return IsDefined(property, typeof(TAttribute), true);
            }
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                // Compares identity, whatever Equals the object overrides.
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                // Identity hash code, unaffected by the object's own GetHashCode.
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        #endregion
    }
}
