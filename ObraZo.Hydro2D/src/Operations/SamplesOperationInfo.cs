/*
 * Stores a named set of sample points as a spatial operation. Each point keeps its position in its
 * Point geometry and its value in a field. The constructor creates the point list once and enables
 * the operation. Convert reprojects every point in place, and Clone builds an independent copy.
 */
using System;
using ObraZo.Hydro2D.Features;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.ComponentModel;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.Feature;
using GisSharpBlog.NetTopologySuite.CoordinateSystems.Transformations;
using GisSharpBlog.NetTopologySuite.Geometries;

namespace ObraZo.Hydro2D.Operations
{
    [Entity]
    public class SamplesOperationInfo : SpatialOperationInfo
    {
        [Entity]
        public class SamplePointValue : Feature2D
        {
            private double coverageValue;

            [PropertyGrid]
            [FeatureAttribute]
            public double X
            {
                get
                {
                    return Geometry.Coordinate.X;
                }
                set
                {
                    // Point geometries are replaced rather than edited, so setting X builds a new
                    // Point that keeps the current Y. For example, setting X to 5 on (1, 2) gives
                    // (5, 2). This needs Geometry to be set already.
                    Geometry = new Point(value, Geometry.Coordinate.Y);
                }
            }

            [PropertyGrid]
            [FeatureAttribute]
            public double Y
            {
                get
                {
                    return Geometry.Coordinate.Y;
                }
                set
                {
                    // Mirrors the X setter: it keeps the current X and swaps in a new Point with
                    // the given Y.
                    Geometry = new Point(Geometry.Coordinate.X, value);
                }
            }

            [PropertyGrid]
            [FeatureAttribute]
            public double Value
            {
                get
                {
                    return coverageValue;
                }
                set
                {
                    coverageValue = value;
                }
            }

            public override string Name
            {
                get
                {
                    return base.Name;
                }
                set
                {
                    base.Name = value;
                }
            }

            public override string ToString()
            {
                // Formats as "X, Y - Value", so (1, 2) with value 3.5 prints "1, 2 - 3.5", using
                // the current culture's number format.
                return string.Format("{0}, {1} - {2}", X, Y, Value);
            }
        }

        private IEventedList<SamplePointValue> points;

        public SamplesOperationInfo()
        {
            Name = "samples";
            // The setter is private, so this list instance stays for the object's lifetime, and
            // callers add or remove points through it.
            Points = new EventedList<SamplePointValue>();
            Enabled = true;
        }

        public IEventedList<SamplePointValue> Points
        {
            get { return points; }
            private set
            {
                points = value;
            }
        }

        public void AddPointValue(double x, double y, double value)
        {
            Points.Add(new SamplePointValue
            {
                Geometry = new Point(x, y),
                Value = value
            });
        }

        public override string Type
        {
            get { return "Samples"; }
        }

        public override void Convert(ICoordinateTransformation transformation)
        {
            foreach (var point in Points)
            {
                // Each point's geometry is replaced by a transformed copy made with the
                // transformation's MathTransform. The list's membership and order are left as they
                // were.
                point.Geometry = GeometryTransform.TransformGeometry(GeometryFactory.Default, point.Geometry, transformation.MathTransform);   
            }
        }


        public override object Clone()
        {
            // The constructor's Name and Enabled defaults are overwritten by the copied values
            // below.
            var clone = new SamplesOperationInfo();
            clone.Operator = Operator;
            clone.Value = Value;
            clone.Offset = Offset;
            clone.Factor = Factor;
            clone.Enabled = Enabled;
            clone.Name = Name;
            // Points are rebuilt through AddPointValue from X, Y and Value only, so the clone
            // shares no point objects with the source. Other point properties, such as Name, are
            // not copied.
            Points.ForEach(p => clone.AddPointValue(p.X, p.Y, p.Value));
            return clone;
        }
    }
}
