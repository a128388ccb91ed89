namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// How a function is evaluated between two argument values: not at all, with the value of
    /// the lower argument value, or along a straight line.
    /// </summary>
    public enum InterpolationType
    {
        None,
        Constant,
        Linear
    }
}
