namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects the values of a variable from MinIndex up to and including MaxIndex.
    /// </summary>
    public class VariableIndexRangeFilter : VariableFilter
    {
        public VariableIndexRangeFilter(IVariable variable, int minIndex, int maxIndex) : base(variable)
        {
            MinIndex = minIndex;
            MaxIndex = maxIndex;
        }

        public int MinIndex { get; set; }

        public int MaxIndex { get; set; }
    }
}
