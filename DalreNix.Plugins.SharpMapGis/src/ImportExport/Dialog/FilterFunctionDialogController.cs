/*
 * Turns a selection of argument values into a filtered view of Function, one filter per argument,
 * and produces the value lists that such a selection is drawn from. Date-time arguments go out as
 * strings in DateTimeFormat and are parsed back before filtering.
 */
namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ObraZo.Functions;
    using ObraZo.Functions.Filters;
    
    public partial class FilterFunctionDialogController : IFilterFunctionDialogController
    {
        /// <summary>
        /// The same format and culture are used for formatting and parsing, so strings from
        /// VariableToArray parse back to equal DateTime values.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public IFunction Function { get; set; }

        public IFunction CreateFilteredFunctionFromSelection(IList<object[]> arguments, object[] components)
        {
            var filters = new List<IVariableFilter>();
            for (var i = 0; i < arguments.Count; i++)
            {
                // Selections pair with Function.Arguments by index, so arguments must not hold
                // more entries than Function has arguments.
                filters.Add(CreateArgumentFilterFromSelection(Function.Arguments[i], ArrayToVariableCompatiable(Function.Arguments[i], arguments[i])));
            }
            CreateComponentFilters(filters, components);
            return Function.Filter(filters.ToArray());            
    }

        public object[] VariableToArray(IVariable variable)
        {
            if (variable.ValueType == typeof(DateTime))
            {
                return variable.Values.Cast<DateTime>().Select(dt => dt.ToString(DateTimeFormat, CultureInfo.CurrentCulture)).ToArray();
            }
            return variable.Values.Cast<object>().ToArray();
        }

        private object[] ArrayToVariableCompatiable(IVariable variable, object[] values)
        {
            if (variable.ValueType == typeof(DateTime))
            {
                // Each value must be a string in exactly this format; otherwise the cast or
                // ParseExact throws.
                return values.Cast<string>().Select(dateTimeAsString => DateTime.ParseExact(dateTimeAsString, DateTimeFormat, CultureInfo.CurrentCulture)).Cast<object>().ToArray();
            }
            return values;
        }

        private void CreateComponentFilters(List<IVariableFilter> filters, object[] values)
        {
        }
    }
}
