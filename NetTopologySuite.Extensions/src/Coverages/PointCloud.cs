/*
 * Holds a named point cloud entity: a list of point values with an optional coordinate system,
 * attributes and geometry. The constructor starts with an empty list, and Clone builds a deep copy
 * by cloning each member through ICloneable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Coverages
{
    [Entity]
    public class PointCloud : IPointCloud
    {
        public virtual string Name { get; set; }

        public virtual IList<IPointValue> PointValues { get; set; }

        public virtual ICoordinateSystem CoordinateSystem { get; set; }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        public virtual IGeometry Geometry { get; set; }

        /// <summary>
        /// Main Constructor
        /// </summary>
        public PointCloud()
        {
            // Starts empty so callers can add points without a null check.
            PointValues = new List<IPointValue>();
        }

        /// <returns>A copy (clone) of the object</returns>
        public virtual object Clone()
        {
            // Each point value must implement ICloneable and be non-null, or the copy throws; Id
            // is not copied, so the clone keeps the default 0.
            return new PointCloud
                {
                    Name = Name,
                    PointValues = new List<IPointValue>(PointValues.Select(pv => (IPointValue)((ICloneable)pv).Clone())),
                    CoordinateSystem = CoordinateSystem == null ? null : (ICoordinateSystem)((ICloneable)CoordinateSystem).Clone(),
                    Attributes = Attributes == null ? null : (IFeatureAttributeCollection)((ICloneable)Attributes).Clone(),
                    Geometry = Geometry == null ? null : (IGeometry)((ICloneable)Geometry).Clone()
                };
        }

        /// <summary>
        /// Gets the id of the object for NHibernate mapping.
        /// </summary>
        /// <returns>Unique Id of the entity</returns>
        public virtual long Id { get; set; }

        public virtual Type GetEntityType()
        {
            // Returns the runtime type, so a subclass reports itself rather than PointCloud.
            return GetType();
        }
    }
}
