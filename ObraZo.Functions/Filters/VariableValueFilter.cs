using System.Collections;
using System.Collections.Generic;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Functions.Filters
{
    /// <summary>
    /// Selects the given values of a variable. The values can be changed afterwards (e.g. the time
    /// shown by a time-filtered function); the list of values raises their changes.
    /// </summary>
    public class VariableValueFilter<T> : VariableFilter, IVariableValueFilter
    {
        private readonly EventedList<T> values;

        public VariableValueFilter(IVariable variable, T value) : this(variable, new[] { value })
        {
        }

        public VariableValueFilter(IVariable variable, IEnumerable<T> values) : base(variable)
        {
            this.values = new EventedList<T>(values);
        }

        public IList<T> Values
        {
            get { return values; }
        }

        IList IVariableValueFilter.Values
        {
            get { return values; }
        }
    }
}
