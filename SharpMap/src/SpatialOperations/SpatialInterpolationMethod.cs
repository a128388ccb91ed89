using System.ComponentModel;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// How samples are interpolated onto a grid.
    /// </summary>
    public enum SpatialInterpolationMethod
    {
        /// <summary>
        /// Linear interpolation in the triangles between the samples.
        /// </summary>
        [Description("Triangulation")]
        Triangulation,

        /// <summary>
        /// The samples around each location, combined by a <see cref="GridCellAveragingMethod"/>.
        /// </summary>
        [Description("Averaging")]
        Averaging
    }
}
