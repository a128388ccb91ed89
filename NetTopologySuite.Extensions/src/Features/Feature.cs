using System;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace NetTopologySuite.Extensions.Features
{
    /// <summary>
    /// A plain feature: a geometry with attributes.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class Feature : Unique<long>, IFeature
    {
        public virtual IGeometry Geometry { get; set; }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        /// <summary>
        /// A copy with its own geometry and attributes.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Feature) Activator.CreateInstance(GetType());
            clone.Geometry = Geometry == null ? null : (IGeometry) Geometry.Clone();
            clone.Attributes = Attributes == null ? null : (IFeatureAttributeCollection) ((ICloneable) Attributes).Clone();
            return clone;
        }
    }
}
