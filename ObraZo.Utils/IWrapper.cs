namespace ObraZo.Utils
{
    /// <summary>
    /// As documented at: http://en.wikipedia.org/wiki/Wrapper_pattern
    /// </summary>
    public interface IWrapper<TSourceType>
    {
        /// <summary>
        /// The wrapped object this instance adapts, exposed read-only.
        /// </summary>
        TSourceType Source { get; }
    }
}
