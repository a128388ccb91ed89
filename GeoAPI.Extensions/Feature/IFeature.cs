using System;
using GeoAPI.Geometries;

namespace GeoAPI.Extensions.Feature
{
    /// <summary>
    /// An object with a geometry and optional named attributes.
    /// </summary>
    public interface IFeature : ICloneable
    {
        IGeometry Geometry { get; set; }

        IFeatureAttributeCollection Attributes { get; set; }
    }
}
