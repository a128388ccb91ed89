/*
 * Keeps features in a plain IList and serves them through IFeatureProvider: count, lookup by
 * index, per-feature bounds and overall extents. Assigning Features unhooks the old list, hooks
 * the new one and raises FeaturesChanged. After that, a collection change of the list, or a
 * property change named Geometry, is passed on as FeaturesChanged. Add builds a feature from a
 * geometry, either with the optional delegate or by creating an instance of FeatureType, and adds
 * it once. Dispose only removes the hooks on the list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using SharpMap.Api;

namespace SharpMap.Data.Providers
{
    /// <summary>
    /// Features held in a list, all of one type. An evented list passes its changes on as
    /// <see cref="FeaturesChanged"/>.
    /// </summary>
    public class FeatureCollection : Unique<long>, IFeatureProvider
    {
        /// <summary>
        /// May be any IList. Change events come only from a list that also implements
        /// INotifyCollectionChanged or INotifyPropertyChanged.
        /// </summary>
        private IList features;
        private ICoordinateSystem coordinateSystem;
        private Type featureType;

        /// <summary>
        /// An empty ArrayList that takes plain IFeature objects.
        /// </summary>
        public FeatureCollection() : this(new ArrayList(), typeof(IFeature))
        {
        }

        public FeatureCollection(IList features, Type featureType)
        {
            this.featureType = featureType;
            Features = features;
        }

        public virtual IList Features
        {
            get { return features; }
            set
            {
                // Unhooking the old list first keeps its later changes from still reaching this
                // collection. Subscribe does nothing for a null list.
                Subscribe(features, false);
                features = value;
                Subscribe(features, true);
                // Raised on every assignment, even when the same list is assigned again.
                OnFeaturesChanged();
            }
        }

        public virtual Type FeatureType
        {
            get { return featureType; }
            protected set { featureType = value; }
        }

        public virtual event EventHandler FeaturesChanged;

        public virtual event EventHandler CoordinateSystemChanged;

        public virtual ICoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                coordinateSystem = value;
                // Raised on every assignment, even when the new system equals the old one.
                if (CoordinateSystemChanged != null)
                {
                    CoordinateSystemChanged(this, EventArgs.Empty);
                }
            }
        }

        public virtual Func<IFeatureProvider, IGeometry, IFeature> AddNewFeatureFromGeometryDelegate { get; set; }

        /// <summary>
        /// The feature comes from <see cref="AddNewFeatureFromGeometryDelegate"/>, or is a new
        /// object of the feature type holding the geometry.
        /// </summary>
        public virtual IFeature Add(IGeometry geometry)
        {
            IFeature feature;
            if (AddNewFeatureFromGeometryDelegate != null)
            {
                // The delegate may return null. In that case nothing is added and Add returns
                // null.
                feature = AddNewFeatureFromGeometryDelegate(this, geometry);
            }
            else
            {
                // FeatureType must be a concrete IFeature class with a public parameterless
                // constructor; otherwise this throws.
                feature = (IFeature) Activator.CreateInstance(FeatureType);
                feature.Geometry = geometry;
            }
            // A feature the delegate returns that is already in the list is not added a second
            // time, but it is still returned.
            if (feature != null && !Features.Contains(feature))
            {
                Features.Add(feature);
            }
            return feature;
        }

        public virtual bool Contains(IFeature feature)
        {
            return Features.Contains(feature);
        }

        public virtual int IndexOf(IFeature feature)
        {
            return Features.IndexOf(feature);
        }

        public virtual int GetFeatureCount()
        {
            return Features.Count;
        }

        public virtual IFeature GetFeature(int index)
        {
            // An index out of range throws from the list, and the cast throws if the item is not
            // an IFeature.
            return (IFeature) Features[index];
        }

        public virtual Envelope GetBounds(int recordIndex)
        {
            var geometry = GetFeature(recordIndex).Geometry;
            // A feature without geometry gives null, not an empty envelope.
            return geometry != null ? geometry.EnvelopeInternal : null;
        }

        public virtual Envelope GetExtents()
        {
            // Items that are not IFeature, and features without geometry, are skipped. If none are
            // left the result is null, not an empty envelope.
            var geometries = Features.OfType<IFeature>().Where(f => f.Geometry != null).ToList();
            if (geometries.Count == 0)
            {
                return null;
            }
            var extents = new Envelope();
            foreach (var feature in geometries)
            {
                extents.ExpandToInclude(feature.Geometry.EnvelopeInternal);
            }
            return extents;
        }

        public virtual void Dispose()
        {
            // The list and its features are left as they are; only the event hooks are removed.
            Subscribe(features, false);
        }

        protected void OnFeaturesChanged()
        {
            if (FeaturesChanged != null)
            {
                FeaturesChanged(this, EventArgs.Empty);
            }
        }

        private void Subscribe(IList list, bool subscribe)
        {
            var collection = list as INotifyCollectionChanged;
            if (collection != null)
            {
                // The handler is always removed before it is added, so subscribing the same list
                // twice still leaves a single hook.
                collection.CollectionChanged -= FeaturesCollectionChanged;
                if (subscribe)
                {
                    collection.CollectionChanged += FeaturesCollectionChanged;
                }
            }
            var properties = list as INotifyPropertyChanged;
            if (properties != null)
            {
                properties.PropertyChanged -= FeaturesPropertyChanged;
                if (subscribe)
                {
                    properties.PropertyChanged += FeaturesPropertyChanged;
                }
            }
        }

        private void FeaturesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Every kind of collection change counts.
            OnFeaturesChanged();
        }

        private void FeaturesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Geometry counts; other property changes passed on by the list are
            // ignored.
            if (e.PropertyName == "Geometry")
            {
                OnFeaturesChanged();
            }
        }
    }
}
