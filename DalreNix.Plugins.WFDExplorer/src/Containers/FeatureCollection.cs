/*
 * Holds an in-memory list of features of type T and serves them to SharpMap as a feature provider.
 * Both constructors and the Features setter go through SetFeaturesToList, and Add(T) checks each
 * feature, so a feature is checked for a geometry whenever it comes in. The spatial queries,
 * GetBounds and GetExtents use that geometry without checking it again. Queries, counts and index
 * lookups all read the same list field, which is the caller's list itself rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using SharpMap;
using SharpMap.Api;
using SharpMap.Data.Providers;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.Containers
{
    public class FeatureCollection<T> : Unique<long>, IFeatureProvider where T: class, IFeature, new()
    {
        #region IFeatureProvider Members

        /// <summary>
        /// Starts with an empty list, so GetExtents returns null until something is added.
        /// </summary>
        public FeatureCollection():this(new List<T>())
        {
        }

        public FeatureCollection(IList<T> features)
        {
            // FeatureType reports the generic argument, not the runtime type of the stored items.
            FeatureType = typeof(T);
            SetFeaturesToList(features);
        }

        /// <summary>
        /// Will throw an exception if the geometry is null
        /// </summary>
        /// <param name="feature"></param>
        public void Add(T feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            if (feature.Geometry == null)
            {
                throw new ArgumentException("Can't add features without a geometry");
            }

            // Appends to whatever list was last passed in, so a list handed to the constructor or
            // the Features setter grows too.
            features.Add(feature);
        }

        public void Add(IEnumerable<T> featuresToSet)
        {
            // Features are checked and added one at a time; if a later one has no geometry, the
            // ones before it stay added.
            foreach (var feature in featuresToSet)
            {
                Add(feature);
            }
        }

        public virtual IList<T> Features
        {
            get
            {
                return features;
            }
            set
            {
                // The new list is validated before it replaces the field, so a rejected list
                // leaves the previous contents in place.
                SetFeaturesToList(value);
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public virtual IEnumerable<T> GetFeatures(IEnvelope boundingBox)
        {
            if (boundingBox == null)
            {
                throw new ArgumentNullException("boundingBox");
            }
            // Where is evaluated lazily, so the filter runs only when the result is enumerated and
            // sees the list as it is then.
            return features.Where(feature => boundingBox.Intersects(feature.Geometry.EnvelopeInternal));
        }

        public virtual IEnumerable<T> GetFeatures(IGeometry boundingGeometry)
        {
            if (boundingGeometry == null)
            {
                throw new ArgumentNullException("boundingGeometry");
            }
            return features.Where(feature => feature.Geometry.Intersects(boundingGeometry));
        }

        public event EventHandler FeaturesChanged;

        public event EventHandler CoordinateSystemChanged;

        #endregion

        #region IProvider Members

        public string SrsWkt { get; set; }

        public virtual ICoordinateSystem CoordinateSystem { get; set; }

        public virtual Envelope GetBounds(int recordIndex)
        {
            // recordIndex is a position in the list, as in GetFeature.
            return GetFeature(recordIndex).Geometry.EnvelopeInternal;
        }

        public Type FeatureType { get; private set; }

        IList IFeatureProvider.Features
        {
            get
            {
                return (IList) features;
            }
        }

        #endregion

        public Func<IFeatureProvider, IGeometry, IFeature> AddNewFeatureFromGeometryDelegate { get; set; }

        // ReSharper disable UnusedMember.Global

        public IFeature Add(IGeometry geometry)
        {
            if (geometry == null)
            {
                throw new ArgumentNullException("geometry");
            }
            // Wraps the geometry in a new T made by the parameterless constructor that the type
            // constraint requires.
            var newFeature = new T {Geometry = geometry};
            features.Add(newFeature);
            return newFeature;
        }

        public bool Contains(IFeature feature)
        {
            // Items that are not T cannot be in the list, so they give false here and -1 in
            // IndexOf without a search.
            var fs = feature as T;
            return fs != null && features.Contains(fs);
        }

        public int IndexOf(IFeature feature)
        {
            var fs = feature as T;
            return fs != null ? features.IndexOf(fs) : -1;
        }

        public int GetFeatureCount()
        {
            return features.Count;
        }

        public IFeature GetFeature(int index)
        {
            return features[index];
        }

        public IGeometry GetGeometryByID(int oid)
        {
            // oid is used directly as the list position, not looked up as an id.
            var feature = features[oid];
            return feature.Geometry;
        }

        public Envelope GetExtents()
        {
            if (features.Count == 0)
            {
                return null;
            }
            // Example: envelopes (0,0)-(1,1) and (2,3)-(4,5) expand a fresh envelope to
            // (0,0)-(4,5); an empty list returns null instead.
            var extents = new Envelope();
            foreach (var feature in features)
            {
                extents.ExpandToInclude(feature.Geometry.EnvelopeInternal);
            }
            return extents;
        }

        // ReSharper restore UnusedMember.Global

        #region IDisposable Members

        public void Dispose() {}
        #endregion

        private void SetFeaturesToList(IList<T> featuresToSet)
        {
            if (featuresToSet == null)
                throw new ArgumentNullException("featuresToSet");

            if (featuresToSet.Any(feature => feature.Geometry == null))
            {
                throw new ArgumentException("Can't add features without a geometry");
            }

            features = featuresToSet;
        }

        #region Fields

        private IList<T> features;

        #endregion
    }
}
