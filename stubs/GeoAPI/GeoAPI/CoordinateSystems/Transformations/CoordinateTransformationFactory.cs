// Stand-in for the GeoAPI library (outside code): creates coordinate transformations, computed by the served
// ProjNET 2.0 package (in the original library that package implemented these interfaces itself).
using System.Collections.Generic;
using ProjNet.CoordinateSystems;

namespace GeoAPI.CoordinateSystems.Transformations
{
    /// <summary>
    /// Creates the transformation between two coordinate systems. A system that is not a
    /// <see cref="GeoAPI.CoordinateSystems.CoordinateSystem"/> is read from its well-known text.
    /// </summary>
    public class CoordinateTransformationFactory
    {
        public ICoordinateTransformation CreateFromCoordinateSystems(ICoordinateSystem source, ICoordinateSystem target)
        {
            var transformation = new ProjNet.CoordinateSystems.Transformations.CoordinateTransformationFactory()
                .CreateFromCoordinateSystems(ToProjNet(source), ToProjNet(target));
            return new CoordinateTransformation(target, new MathTransform(transformation.MathTransform));
        }

        private static ProjNet.CoordinateSystems.CoordinateSystem ToProjNet(ICoordinateSystem coordinateSystem)
        {
            var own = coordinateSystem as GeoAPI.CoordinateSystems.CoordinateSystem;
            return own != null
                       ? own.ProjNetCoordinateSystem
                       : new CoordinateSystemFactory().CreateFromWkt(coordinateSystem.WKT);
        }

        private class CoordinateTransformation : ICoordinateTransformation
        {
            public CoordinateTransformation(ICoordinateSystem target, IMathTransform mathTransform)
            {
                TargetCS = target;
                MathTransform = mathTransform;
            }

            public ICoordinateSystem TargetCS { get; private set; }

            public IMathTransform MathTransform { get; private set; }
        }

        private class MathTransform : IMathTransform
        {
            private readonly ProjNet.CoordinateSystems.Transformations.MathTransform transform;

            public MathTransform(ProjNet.CoordinateSystems.Transformations.MathTransform transform)
            {
                this.transform = transform;
            }

            public double[] Transform(double[] point)
            {
                return transform.Transform(point);
            }

            public IList<double[]> TransformList(IList<double[]> points)
            {
                return transform.TransformList(points);
            }

            public IMathTransform Inverse()
            {
                return new MathTransform(transform.Inverse());
            }
        }
    }
}
