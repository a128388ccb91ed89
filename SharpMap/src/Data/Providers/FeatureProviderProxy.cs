/*
 * Forwards every IFeatureProvider member to Source, so reads and writes act on the source's own
 * features and coordinate system. The Source setter moves the two event hooks from the old source
 * to the new one. The handlers raise FeaturesChanged and CoordinateSystemChanged again with this
 * proxy as sender. Until Source is set, and after Dispose, every forwarding member throws
 * NullReferenceException.
 */
using System;
using System.Collections;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils.Data;
using SharpMap.Api;

namespace SharpMap.Data.Providers
{
    /// <summary>
    /// Gives the features of another provider (<see cref="Source"/>) without owning them, for
    /// example the data of a layer used as input of spatial operations.
    /// </summary>
    public class FeatureProviderProxy : Unique<long>, IFeatureProvider
    {
        private IFeatureProvider source;

        public virtual IFeatureProvider Source
        {
            get { return source; }
            set
            {
                // Unhooking the old source keeps its changes from still being reported by this
                // proxy.
                if (source != null)
                {
                    source.FeaturesChanged -= SourceFeaturesChanged;
                    source.CoordinateSystemChanged -= SourceCoordinateSystemChanged;
                }
                source = value;
                if (source != null)
                {
                    source.FeaturesChanged += SourceFeaturesChanged;
                    source.CoordinateSystemChanged += SourceCoordinateSystemChanged;
                }
            }
        }

        public virtual IList Features
        {
            get { return Source.Features; }
        }

        public virtual Type FeatureType
        {
            get { return Source.FeatureType; }
        }

        public virtual event EventHandler FeaturesChanged;

        public virtual event EventHandler CoordinateSystemChanged;

        public virtual ICoordinateSystem CoordinateSystem
        {
            get { return Source.CoordinateSystem; }
            // Changes the source's system. If the source raises CoordinateSystemChanged for this,
            // it returns here through SourceCoordinateSystemChanged.
            set { Source.CoordinateSystem = value; }
        }

        public virtual Func<IFeatureProvider, IGeometry, IFeature> AddNewFeatureFromGeometryDelegate
        {
            get { return Source.AddNewFeatureFromGeometryDelegate; }
            set { Source.AddNewFeatureFromGeometryDelegate = value; }
        }

        public virtual IFeature Add(IGeometry geometry)
        {
            // The feature is added to the source. If the source raises FeaturesChanged for it, the
            // event reaches this proxy's listeners.
            return Source.Add(geometry);
        }

        public virtual bool Contains(IFeature feature)
        {
            return Source.Contains(feature);
        }

        public virtual int IndexOf(IFeature feature)
        {
            return Source.IndexOf(feature);
        }

        public virtual int GetFeatureCount()
        {
            return Source.GetFeatureCount();
        }

        public virtual IFeature GetFeature(int index)
        {
            return Source.GetFeature(index);
        }

        public virtual Envelope GetBounds(int recordIndex)
        {
            return Source.GetBounds(recordIndex);
        }

        public virtual Envelope GetExtents()
        {
            return Source.GetExtents();
        }

        /// <summary>
        /// Lets go of the source; the source itself is not disposed.
        /// </summary>
        public virtual void Dispose()
        {
            // Runs the Source setter, which removes both hooks from the old source.
            Source = null;
        }

        private void SourceFeaturesChanged(object sender, EventArgs e)
        {
            if (FeaturesChanged != null)
            {
                // Raised again with this proxy as sender, keeping the source's event arguments.
                FeaturesChanged(this, e);
            }
        }

        private void SourceCoordinateSystemChanged(object sender, EventArgs e)
        {
            if (CoordinateSystemChanged != null)
            {
                // Raised again with this proxy as sender, keeping the source's event arguments.
                CoordinateSystemChanged(this, e);
            }
        }
    }
}
