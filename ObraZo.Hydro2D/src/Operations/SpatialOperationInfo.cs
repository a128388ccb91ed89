/*
 * An abstract feature describing a spatial operation. Each subclass supplies a type name, and the
 * operation also has an enabled flag, an operator and three numbers, all marked as feature
 * attributes. Clone extends the feature clone with these values. Convert reprojects the geometry
 * in place through a coordinate transformation.
 */
using System;
using ObraZo.Hydro2D.Features;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using GeoAPI.CoordinateSystems.Transformations;
using GisSharpBlog.NetTopologySuite.CoordinateSystems.Transformations;
using GeoAPI.Extensions.Feature;
using GisSharpBlog.NetTopologySuite.Geometries;

namespace ObraZo.Hydro2D.Operations
{
    /// <summary>
    /// <see cref="SpatialOperationInfo"/> represents a spatial operation which can be applied to a collection of features.
    /// </summary>
    [Entity]
    public abstract class SpatialOperationInfo : Feature2D
    {
        private bool enabled;

        protected SpatialOperationInfo()
        {
        }

        [FeatureAttribute]
        public abstract string Type { get; }

        [FeatureAttribute]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [FeatureAttribute]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [FeatureAttribute]
        public Operator Operator { get; set; }

        [FeatureAttribute]
        public double Value { get; set; }

        [FeatureAttribute]
        public double Offset
        {
            get; set; 
        }

        [FeatureAttribute]
        public double Factor { get; set; }

        public override object Clone()
        {
            // The base clone already creates the runtime subclass and copies Name, Attributes and
            // Geometry, so only the operation fields are copied here.
            var cloneInstance = (SpatialOperationInfo) base.Clone();

            cloneInstance.Operator = Operator;
            cloneInstance.Value = Value;
            cloneInstance.Offset = Offset;
            cloneInstance.Factor = Factor;
            cloneInstance.Enabled = Enabled;
            return cloneInstance;
        }

        public virtual void Convert(ICoordinateTransformation transformation)
        {
            // Replaces Geometry with the result of the transformation's math transform, built
            // through the default geometry factory; a null transformation throws on this line.
            Geometry = GeometryTransform.TransformGeometry(GeometryFactory.Default, Geometry, transformation.MathTransform);
        }
    }
}
