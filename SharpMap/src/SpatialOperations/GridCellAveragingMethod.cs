using System.ComponentModel;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// How the samples found around a grid location give its value (averaging interpolation).
    /// The numbers are the method codes of the interpolation module.
    /// </summary>
    public enum GridCellAveragingMethod
    {
        [Description("Simple averaging")]
        SimpleAveraging = 1,
        [Description("Closest point")]
        ClosestPoint = 2,
        [Description("Maximum value")]
        MaximumValue = 3,
        [Description("Minimum value")]
        MinimumValue = 4,
        [Description("Inverse weighted distance")]
        InverseWeightedDistance = 5,
        [Description("Minimum absolute value")]
        MinimumAbsoluteValue = 6
    }
}
