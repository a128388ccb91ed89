using System.Collections;

namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects the given values of a variable.
    /// </summary>
    public interface IVariableValueFilter : IVariableFilter
    {
        IList Values { get; }
    }
}
