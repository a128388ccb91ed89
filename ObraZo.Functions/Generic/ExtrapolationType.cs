namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// How a function is evaluated beyond its first or last argument value: not at all, with the
    /// nearest value, or along the line through the two nearest values.
    /// </summary>
    public enum ExtrapolationType
    {
        None,
        Constant,
        Linear
    }
}
