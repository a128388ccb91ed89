/*
 * Holds a value at a point whose X and Y are read from the current geometry, so the geometry is
 * the only place the position is kept; Clone builds a new PointValue from clones of the geometry
 * and the attributes.
 */
using System;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A value at a point. X and Y are those of its point geometry: setting one moves the point,
    /// setting the geometry moves X and Y.
    /// </summary>
    public class PointValue : IPointValue
    {
        private IGeometry geometry = new NetTopologySuite.Geometries.Point(0, 0);

        public virtual double X
        {
            get { return geometry.Coordinate.X; }
            // Setting X replaces the geometry with a new point that keeps the current Y, so any
            // non-point geometry set through Geometry becomes a point here.
            set { geometry = new NetTopologySuite.Geometries.Point(value, Y); }
        }

        public virtual double Y
        {
            get { return geometry.Coordinate.Y; }
            set { geometry = new NetTopologySuite.Geometries.Point(X, value); }
        }

        public virtual double Value { get; set; }

        public virtual IGeometry Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        public virtual object Clone()
        {
            return new PointValue
                {
                    Geometry = (IGeometry) geometry.Clone(),
                    Value = Value,
                    Attributes = Attributes == null ? null : (IFeatureAttributeCollection) ((ICloneable) Attributes).Clone()
                };
        }

        public override string ToString()
        {
            // For example, X 2, Y 3 and Value 5 give "2, 3 - 5".
            return string.Format("{0}, {1} - {2}", X, Y, Value);
        }
    }
}
