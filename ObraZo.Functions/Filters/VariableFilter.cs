namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Base of the filters: the variable filtered on.
    /// </summary>
    public abstract class VariableFilter : IVariableFilter
    {
        protected VariableFilter(IVariable variable)
        {
            Variable = variable;
        }

        public IVariable Variable { get; set; }
    }
}
