namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects values of one variable (by value or by index) in gets and sets of a function.
    /// </summary>
    public interface IVariableFilter
    {
        IVariable Variable { get; set; }
    }
}
