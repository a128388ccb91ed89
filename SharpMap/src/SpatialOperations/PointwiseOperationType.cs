using System.ComponentModel;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// How a value operation combines the existing value with its own value.
    /// </summary>
    public enum PointwiseOperationType
    {
        [Description("Overwrite")]
        Overwrite,
        [Description("Overwrite where missing")]
        OverwriteWhereMissing,
        [Description("Add")]
        Add,
        [Description("Subtract")]
        Subtract,
        [Description("Multiply")]
        Multiply,
        [Description("Divide")]
        Divide,
        [Description("Maximum")]
        Maximum,
        [Description("Minimum")]
        Minimum,
        /// <summary>
        /// The name the merge command uses for <see cref="Overwrite"/>.
        /// </summary>
        [Browsable(false)]
        Override = Overwrite
    }
}
