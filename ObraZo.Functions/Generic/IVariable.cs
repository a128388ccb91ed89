namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A variable with values of type T.
    /// </summary>
    public interface IVariable<T> : IVariable
    {
        new IMultiDimensionalArray<T> Values { get; set; }

        new T MinValue { get; }

        new T MaxValue { get; }

        /// <summary>
        /// Makes the value of a new argument value, e.g. for a row added in a table; when not set
        /// the next value follows the step between the last two values.
        /// </summary>
        NextValueGenerator<T> NextValueGenerator { get; set; }
    }
}
