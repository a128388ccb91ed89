using System;
using System.Collections;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils.Data;

namespace SharpMap.Api
{
    /// <summary>
    /// A source of features for a layer or a spatial operation: the features, their type and
    /// coordinate system, and adding a feature from a geometry (map editing).
    /// </summary>
    public interface IFeatureProvider : IUnique<long>, IDisposable
    {
        /// <summary>
        /// The features; the list itself, so changes made through it change the provider.
        /// </summary>
        IList Features { get; }

        /// <summary>
        /// The type of the features (all features are of this type).
        /// </summary>
        Type FeatureType { get; }

        /// <summary>
        /// Raised when features are added, removed or changed.
        /// </summary>
        event EventHandler FeaturesChanged;

        event EventHandler CoordinateSystemChanged;

        ICoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// Makes the feature that a new geometry drawn on the map becomes; null adds a feature of
        /// <see cref="FeatureType"/> holding the geometry.
        /// </summary>
        Func<IFeatureProvider, IGeometry, IFeature> AddNewFeatureFromGeometryDelegate { get; set; }

        /// <summary>
        /// Adds a new feature holding the geometry and returns it.
        /// </summary>
        IFeature Add(IGeometry geometry);

        bool Contains(IFeature feature);

        int IndexOf(IFeature feature);

        int GetFeatureCount();

        IFeature GetFeature(int index);

        /// <summary>
        /// The bounding box of the feature at the index.
        /// </summary>
        Envelope GetBounds(int recordIndex);

        /// <summary>
        /// The bounding box of all features; null when there are none.
        /// </summary>
        Envelope GetExtents();
    }
}
