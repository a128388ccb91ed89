using System.Collections.Generic;
using ObraZo.Functions.ObraZo.Utils.Tuples;

namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects the values of a variable in several index ranges (First up to and including Second).
    /// </summary>
    public class VariableIndexRangesFilter : VariableFilter
    {
        public VariableIndexRangesFilter(IVariable variable, IList<Pair<int, int>> indexRanges) : base(variable)
        {
            IndexRanges = indexRanges;
        }

        public IList<Pair<int, int>> IndexRanges { get; set; }
    }
}
