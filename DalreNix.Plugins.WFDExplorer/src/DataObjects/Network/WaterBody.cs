/*
 * Models a water body whose string attributes (Name, ShapeID, OwnerID, Status) are set through an
 * entity aspect that is created for each instance in the constructor. Its geometry is rebuilt on
 * every read from the polygon geometries of its surface water units. Each public setter packs the
 * new value and a singleton field binding into PostSharp interception arguments and passes them to
 * the aspect. The bindings read and write the private backing fields directly. Property-change and
 * collection-change events, and the related interface members, are forwarded to the same aspect,
 * so it must exist before any setter or subscription runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using PostSharp.Aspects;
using PostSharp.Aspects.Internals;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network
{
    /// <summary>
    /// Water body model
    /// </summary>
    public class WaterBody : Unique<long>, IFeature, INameable, INotifyCollectionChange, INotifyPropertyChange
    {
        /// <summary>
        /// Backing fields that, in this class, are written only by the matching bindings below,
        /// never directly by the public setters.
        /// </summary>
        private string name;
        private string shapeId;
        private string ownerId;
        private string status;

        public WaterBody ()
        {
            // Must run before anything else touches the instance: every setter and event accessor
            // dereferences __aspect and would throw NullReferenceException while it is null.
            InitializeAspect();
            // Geometry reads this list on every access, so adding or removing units changes the
            // returned shape without any setter running.
            SurfaceWaterUnits = new List<SurfaceWaterUnit>();
        }
        
        [FeatureAttribute]
        public string Name
        {
            get { return name; }
            // The value reaches the name field only through NameBinding, which the aspect receives
            // together with the location name "Name".
            set { SetThroughAspect(NameBinding.Instance, value, "Name"); }
        }

        [NoNotifyPropertyChange]
        public IList<SurfaceWaterUnit> SurfaceWaterUnits { get; private set; }

        [FeatureAttribute]
        public string ShapeID
        {
            get { return shapeId; }
            set { SetThroughAspect(ShapeIdBinding.Instance, value, "ShapeID"); }
        }

        [FeatureAttribute]
        public string OwnerID
        {
            get { return ownerId; }
            set { SetThroughAspect(OwnerIdBinding.Instance, value, "OwnerID"); }
        }

        [FeatureAttribute]
        public string Status
        {
            get { return status; }
            set { SetThroughAspect(StatusBinding.Instance, value, "Status"); }
        }

        public IGeometry Geometry
        {
            get
            {
                // Units whose PolygonGeometry is null are skipped; the query is lazy and is
                // enumerated twice below, once per OfType filter.
                var polygonGeometries = SurfaceWaterUnits.Select(swu => swu.PolygonGeometry).Where(pg => pg != null);

                // Multi-polygons are flattened into their member polygons so that the result
                // contains no nested collections.
                var insidePolygons = polygonGeometries.OfType<IMultiPolygon>().SelectMany(mp => mp.Geometries.Cast<IPolygon>());

                // Plain polygons come first, then the flattened parts; geometries of any other
                // type are dropped. Example: units holding a Polygon, a null geometry and a 3-part
                // MultiPolygon yield 4 parts, with the Polygon at index 0.
                IPolygon[] polygonParts = polygonGeometries.OfType<IPolygon>().Concat(insidePolygons).ToArray();

                // With no units, or no polygonal geometries, the property returns null rather than
                // an empty MultiPolygon.
                if (polygonParts.Length == 0)
                {
                    return null;
                }

                // A new MultiPolygon is built on every read, so each caller gets a separate object
                // and changes made to it are not kept.
                return new MultiPolygon(polygonParts);
            }
            set
            {
                SetThroughAspect(GeometryBinding.Instance, value, "Geometry");
            }
        }
        
        /// <summary>
        /// Explicit auto-property: the attribute collection is stored on the instance as given and
        /// does not pass through the aspect.
        /// </summary>
        IFeatureAttributeCollection IFeature.Attributes { get; set; }

        /// <summary>
        /// Orders water bodies by Name using string.CompareTo, which is culture-sensitive. A
        /// non-WaterBody argument, or a null or empty name on either side, yields -1, so this
        /// instance sorts first whichever side it is on.
        /// </summary>
        public int CompareTo (object obj)
        {
            if (!(obj is WaterBody))
            {
                return -1;
            }

            var waterBody = (WaterBody) obj;
            if ((String.IsNullOrEmpty(Name)) || (String.IsNullOrEmpty(waterBody.Name)))
            {
                return -1;
            }
            return Name.CompareTo(waterBody.Name);
        }

        #region ICloneable Members

        public object Clone ()
        {
            throw new NotImplementedException();
        }

        #endregion

        public override string ToString ()
        {
            // Returns null while Name is unset.
            return Name;
        }

        #region aop

        /// <summary>
        /// These hooks only delegate to the aspect; an override that still calls base keeps the
        /// aspect's handling.
        /// </summary>
        protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            __aspect.OnCollectionChanged(sender, e);
        }

        protected virtual void OnCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            __aspect.OnCollectionChanging(sender, e);
        }

        /// <summary>
        /// InitializeAspect hands this virtual method to the aspect as its entity-event callback,
        /// so a subclass override receives those events.
        /// </summary>
        protected virtual void OnEntityEvent(object sender, EventArgs e, EntityAttribute.EntityEventType entityEventType)
        {
            __aspect.OnEntityEvent(sender, e, entityEventType);
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            __aspect.OnPropertyChanged(sender, e);
        }

        protected virtual void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            __aspect.OnPropertyChanging(sender, e);
        }
        /// <summary>
        /// Per-instance aspect that stores event subscribers and performs property sets;
        /// NonSerialized keeps it out of formatters that honour that attribute, so such a copy
        /// needs InitializeAspect before use.
        /// </summary>
        [NonSerialized]
        private EntityAttribute __aspect;
        /// <summary>
        /// Handlers are stored on the aspect, not on this object, so subscriptions live as long as
        /// that aspect instance is kept.
        /// </summary>
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { __aspect.PropertyChanged += value; } remove { __aspect.PropertyChanged -= value; } }
        public virtual event ObraZo.Utils.Collections.NotifyCollectionChangingEventHandler CollectionChanging { add { __aspect.CollectionChanging += value; } remove { __aspect.CollectionChanging -= value; } }
        public virtual event ObraZo.Utils.Collections.NotifyCollectionChangedEventHandler CollectionChanged { add { __aspect.CollectionChanged += value; } remove { __aspect.CollectionChanged -= value; } }
        public virtual event System.ComponentModel.PropertyChangingEventHandler PropertyChanging { add { __aspect.PropertyChanging += value; } remove { __aspect.PropertyChanging -= value; } }

        /// <summary>
        /// Explicit interface members cast the aspect to the same interface and forward to it, so
        /// the aspect's own implementation decides their behaviour.
        /// </summary>
        bool ObraZo.Utils.Collections.INotifyCollectionChange.SkipChildItemEventBubbling { get { return ((ObraZo.Utils.Collections.INotifyCollectionChange)__aspect).SkipChildItemEventBubbling; } set { ((ObraZo.Utils.Collections.INotifyCollectionChange)__aspect).SkipChildItemEventBubbling = value; } }
        event ObraZo.Utils.Collections.NotifyCollectionChangingEventHandler ObraZo.Utils.Collections.INotifyCollectionChanging.CollectionChanging { add { ((ObraZo.Utils.Collections.INotifyCollectionChanging)__aspect).CollectionChanging += value; } remove { ((ObraZo.Utils.Collections.INotifyCollectionChanging)__aspect).CollectionChanging -= value; } }
        event NotifyCollectionChangedEventHandler ObraZo.Utils.Collections.INotifyCollectionChanged.CollectionChanged { add { ((ObraZo.Utils.Collections.INotifyCollectionChanged)__aspect).CollectionChanged += value; } remove { ((ObraZo.Utils.Collections.INotifyCollectionChanged)__aspect).CollectionChanged -= value; } }
        bool ObraZo.Utils.INotifyPropertyChange.HasParent { get { return ((ObraZo.Utils.INotifyPropertyChange)__aspect).HasParent; } set { ((ObraZo.Utils.INotifyPropertyChange)__aspect).HasParent = value; } }
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged { add { ((System.ComponentModel.INotifyPropertyChanged)__aspect).PropertyChanged += value; } remove { ((System.ComponentModel.INotifyPropertyChanged)__aspect).PropertyChanged -= value; } }
        event System.ComponentModel.PropertyChangingEventHandler System.ComponentModel.INotifyPropertyChanging.PropertyChanging { add { ((System.ComponentModel.INotifyPropertyChanging)__aspect).PropertyChanging += value; } remove { ((System.ComponentModel.INotifyPropertyChanging)__aspect).PropertyChanging -= value; } }

        /// <summary>
        /// Builds interception arguments carrying this instance, no index arguments, the field
        /// binding and the new value, names the location, and passes them to the aspect's
        /// OnPropertySet; the field itself changes only through the binding's SetValue.
        /// </summary>
        private void SetThroughAspect<T>(LocationBinding<T> binding, T value, string locationName)
        {
            var args = new LocationInterceptionArgsImpl<T>(this, Arguments.Empty)
                           {
                               TypedBinding = binding,
                               TypedValue = value
                           };
            ((LocationInterceptionArgs) args).LocationName = locationName;
            __aspect.OnPropertySet(args);
        }

        /// <summary>
        /// Creates the aspect from a fresh EntityAttribute bound to this instance, sets the
        /// entity-event callback, and only then runs the aspect's per-instance runtime
        /// initialization.
        /// </summary>
        private void InitializeAspect() { __aspect = (ObraZo.Utils.Aop.EntityAttribute)new ObraZo.Utils.Aop.EntityAttribute().CreateInstance(new global::PostSharp.Aspects.AdviceArgs(this)); __aspect.OnEntityEventMethod = OnEntityEvent; __aspect.RuntimeInitializeInstance(); }
        /// <summary>
        /// Rebuilds the aspect, so handlers stored on the previous aspect are no longer reachable
        /// through this object's events.
        /// </summary>
        protected virtual void InitializeAspects() { InitializeAspect(); }
        /// <summary>
        /// base.MemberwiseClone copies the __aspect reference, so the clone first gets its own
        /// aspect and then OnCloned receives the original's aspect; the SurfaceWaterUnits list
        /// reference stays shared by the shallow copy.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected new virtual object MemberwiseClone() { var clone = (WaterBody)base.MemberwiseClone(); clone.InitializeAspect(); ((global::PostSharp.Aspects.InstanceLevelAspect)clone.__aspect).OnCloned((global::PostSharp.Aspects.ICloneAwareAspect)__aspect); return clone; }

        /// <summary>
        /// Singleton accessor that lets the aspect get and set the backing field directly; writing
        /// the field rather than the Name property avoids re-entering SetThroughAspect.
        /// </summary>
        private sealed class NameBinding : LocationBinding<string>
        {
            public static readonly NameBinding Instance = new NameBinding();

            private NameBinding()
            {
            }

            public override string GetValue(ref object instance, Arguments index, object aspectArgs)
            {
                return ((WaterBody) instance).name;
            }

            public override void SetValue(ref object instance, Arguments index, string value, object aspectArgs)
            {
                ((WaterBody) instance).name = value;
            }
        }

        /// <summary>
        /// ShapeIdBinding, OwnerIdBinding and StatusBinding follow the NameBinding pattern, each
        /// for its own field.
        /// </summary>
        private sealed class ShapeIdBinding : LocationBinding<string>
        {
            public static readonly ShapeIdBinding Instance = new ShapeIdBinding();

            private ShapeIdBinding()
            {
            }

            public override string GetValue(ref object instance, Arguments index, object aspectArgs)
            {
                return ((WaterBody) instance).shapeId;
            }

            public override void SetValue(ref object instance, Arguments index, string value, object aspectArgs)
            {
                ((WaterBody) instance).shapeId = value;
            }
        }

        private sealed class OwnerIdBinding : LocationBinding<string>
        {
            public static readonly OwnerIdBinding Instance = new OwnerIdBinding();

            private OwnerIdBinding()
            {
            }

            public override string GetValue(ref object instance, Arguments index, object aspectArgs)
            {
                return ((WaterBody) instance).ownerId;
            }

            public override void SetValue(ref object instance, Arguments index, string value, object aspectArgs)
            {
                ((WaterBody) instance).ownerId = value;
            }
        }

        private sealed class StatusBinding : LocationBinding<string>
        {
            public static readonly StatusBinding Instance = new StatusBinding();

            private StatusBinding()
            {
            }

            public override string GetValue(ref object instance, Arguments index, object aspectArgs)
            {
                return ((WaterBody) instance).status;
            }

            public override void SetValue(ref object instance, Arguments index, string value, object aspectArgs)
            {
                ((WaterBody) instance).status = value;
            }
        }

        /// <summary>
        /// Reads go through the computed Geometry property, since the shape has no backing field.
        /// </summary>
        private sealed class GeometryBinding : LocationBinding<IGeometry>
        {
            public static readonly GeometryBinding Instance = new GeometryBinding();

            private GeometryBinding()
            {
            }

            public override IGeometry GetValue(ref object instance, Arguments index, object aspectArgs)
            {
                return ((WaterBody) instance).Geometry;
            }

            public override void SetValue(ref object instance, Arguments index, IGeometry value, object aspectArgs)
            {
            }
        }

        #endregion
    }
}
