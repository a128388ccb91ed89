using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Where the values selected by index range and aggregation filters lie in the values of a
    /// variable: per dimension (argument, or the variable itself when independent) the first index
    /// (Origin), the number of values (Size, also the Shape of the result) and the step (Stride).
    /// </summary>
    public class FilteredArrayInfo
    {
        public FilteredArrayInfo(IVariable variable, IList<IVariableFilter> filters)
        {
            var dimensions = variable.IsIndependent ? new[] { variable } : variable.Arguments.ToArray();
            Origin = new int[dimensions.Length];
            Size = new int[dimensions.Length];
            Stride = new int[dimensions.Length];
            for (var i = 0; i < dimensions.Length; i++)
            {
                var dimension = Function.GetRoot(dimensions[i]);
                var filter = filters.LastOrDefault(f => ReferenceEquals(Function.GetRoot(f.Variable), dimension) &&
                                                        (f is VariableAggregationFilter || f is VariableIndexRangeFilter));
                var aggregationFilter = filter as VariableAggregationFilter;
                var rangeFilter = filter as VariableIndexRangeFilter;
                if (aggregationFilter != null)
                {
                    Origin[i] = aggregationFilter.MinIndex;
                    Size[i] = aggregationFilter.Count;
                    Stride[i] = aggregationFilter.StepSize;
                }
                else if (rangeFilter != null)
                {
                    Origin[i] = rangeFilter.MinIndex;
                    Size[i] = rangeFilter.MaxIndex - rangeFilter.MinIndex + 1;
                    Stride[i] = 1;
                }
                else
                {
                    Size[i] = dimension.Values.Count;
                    Stride[i] = 1;
                }
            }
        }

        public int[] Origin { get; private set; }

        public int[] Size { get; private set; }

        public int[] Stride { get; private set; }

        public int[] Shape
        {
            get { return (int[]) Size.Clone(); }
        }
    }
}
