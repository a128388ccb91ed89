namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects every StepSize-th value of a variable from MinIndex up to MaxIndex, e.g. to show a
    /// large grid coarser.
    /// </summary>
    public class VariableAggregationFilter : VariableFilter
    {
        public VariableAggregationFilter(IVariable variable, int stepSize, int minIndex, int maxIndex) : base(variable)
        {
            StepSize = stepSize;
            MinIndex = minIndex;
            MaxIndex = maxIndex;
        }

        public int StepSize { get; set; }

        public int MinIndex { get; set; }

        public int MaxIndex { get; set; }

        /// <summary>
        /// The number of values selected.
        /// </summary>
        public int Count
        {
            get { return MaxIndex < MinIndex ? 0 : (MaxIndex - MinIndex) / StepSize + 1; }
        }
    }
}
