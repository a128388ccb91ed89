namespace ObraZo.Functions
{
    /// <summary>
    /// A change of the values of a variable (Function), as its array changed (see
    /// MultiDimensionalArrayChangingEventArgs).
    /// </summary>
    public class FunctionValuesChangingEventArgs : MultiDimensionalArrayChangingEventArgs
    {
        public IFunction Function { get; set; }
    }
}
