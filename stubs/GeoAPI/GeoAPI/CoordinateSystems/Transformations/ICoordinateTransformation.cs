// Stand-in for the GeoAPI library (outside code): GeoAPI.CoordinateSystems.Transformations.ICoordinateTransformation
// and IMathTransform, with the members the program calls.
using System.Collections.Generic;

namespace GeoAPI.CoordinateSystems.Transformations
{
    /// <summary>
    /// A transformation from one coordinate system to another.
    /// </summary>
    public interface ICoordinateTransformation
    {
        ICoordinateSystem TargetCS { get; }

        IMathTransform MathTransform { get; }
    }

    /// <summary>
    /// The arithmetic of a transformation. Points are arrays {x, y} (or {x, y, z}).
    /// </summary>
    public interface IMathTransform
    {
        double[] Transform(double[] point);

        IList<double[]> TransformList(IList<double[]> points);

        /// <summary>
        /// The transformation the other way round.
        /// </summary>
        IMathTransform Inverse();
    }
}
